/*
 * Counts enemies killed, persisting each increase, and unlocks "Gunman" at 100 kills. The setter
 * saves, then sends an update, then checks the goal, and GetPercentage reports the fraction of 100
 * reached.
 */
using UnityEngine;

public class GunmanAchievement : AAchievement
{
    private const int ENEMIES_TO_KILL = 100;

    private int _killedEnemies;

    public int KilledEnemies
    {
        get { return _killedEnemies; }
        set {
            // A value no higher than the current count is dropped, so the count only grows.
            if (value > _killedEnemies)
            {
                _killedEnemies = value;
                PreferencesWrapper.savePropery("GunmanAchievement.KilledEnemies", value);
                SendUpdate();
                // Each accepted value of 100 or more calls the unlock again, e.g. 100 and then
                // 101.
                if (_killedEnemies >= ENEMIES_TO_KILL)
                {
                    UnlockAchivement("Gunman");
                }
            }
        }
    }

    public override void Load()
    {
        // Reads the saved count directly, with no update or unlock.
        _killedEnemies = PreferencesWrapper.loadIntPropery("GunmanAchievement.KilledEnemies", 0);
    }

    public override float GetPercentage()
    {
        // The float cast avoids integer division: 37 kills give 0.37, and 150 give 1 after
        // clamping.
        return Mathf.Clamp01((float)_killedEnemies / ENEMIES_TO_KILL);
    }

    public override string GetGameCenterId()
    {
        return "Gunman";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_GUNMAN";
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
        _killedEnemies = val;
    }
}
