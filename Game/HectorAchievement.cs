/*
 * Keeps a persisted kill count that unlocks "Hector" at 250 kills. Each increase is saved and sent
 * through SendUpdate before the goal is checked. GetValue and SetValue give the base class the raw
 * count.
 */
using UnityEngine;

public class HectorAchievement : AAchievement
{
    private const int ENEMIES_TO_KILL = 250;

    private int _killedEnemies;

    public int KilledEnemies
    {
        get { return _killedEnemies; }
        set {
            // The count only moves up; equal or smaller values change nothing.
            if (value > _killedEnemies)
            {
                _killedEnemies = value;
                PreferencesWrapper.savePropery("HectorAchievement.KilledEnemies", value);
                SendUpdate();
                // Once past 250, each further accepted kill calls the unlock again.
                if (_killedEnemies >= ENEMIES_TO_KILL)
                {
                    UnlockAchivement("Hector");
                }
            }
        }
    }

    public override void Load()
    {
        _killedEnemies = PreferencesWrapper.loadIntPropery("HectorAchievement.KilledEnemies", 0);
    }

    public override float GetPercentage()
    {
        // 50 kills give 0.2; counts of 250 or more give 1.
        return Mathf.Clamp01((float)_killedEnemies / ENEMIES_TO_KILL);
    }

    public override string GetGameCenterId()
    {
        return "Hector";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_HECTOR";
    }

    public override string GetSteamId()
    {
        return "kills";
    }
    protected override int GetValue()
    {
        return _killedEnemies;
    }

    protected override void SetValue(int val)
    {
        // Sets the count directly, even to a lower number, with no save or unlock.
        _killedEnemies = val;
    }
}
