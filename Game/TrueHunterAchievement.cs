/*
 * Counts races played toward 50, saving and reporting each increase, and unlocks "TrueHunter" at
 * the goal. GetPercentage gives the share of 50 reached.
 */
using UnityEngine;

public class TrueHunterAchievement : AAchievement
{
    private const int RACES_TO_PLAY = 50;

    private int _played;

    public int Played
    {
        get { return _played; }
        set
        {
            // Values at or below the current count do nothing, so it only grows.
            if (value > _played)
            {
                _played = value;
                PreferencesWrapper.savePropery("TrueHunterAchievement.Played", value);
                SendUpdate();
                // Each accepted value of 50 or more calls the unlock again.
                if (_played >= RACES_TO_PLAY) {
                    UnlockAchivement("TrueHunter");
                }
            }
        }
    }

    public override void Load()
    {
        _played = PreferencesWrapper.loadIntPropery("TrueHunterAchievement.Played", 0);
    }

    public override float GetPercentage()
    {
        // 10 races give 0.2; counts past 50 clamp to 1.
        return Mathf.Clamp01((float)_played / RACES_TO_PLAY);
    }

    public override string GetGameCenterId()
    {
        return "TrueHunter";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_TRUE_HUNTER";
    }

    public override string GetSteamId()
    {
        return "onlinePlayed2";
    }

    protected override int GetValue()
    {
        return _played;
    }

    protected override void SetValue(int val)
    {
        // Stores the value directly, with no save, update or unlock.
        _played = val;
    }
}
