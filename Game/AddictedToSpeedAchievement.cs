/*
 * Counts races played toward 100, saves the count and reports each increase, and unlocks the
 * achievement once the count reaches 100 or more.
 */
using UnityEngine;

public class AddictedToSpeedAchievement : AAchievement
{
    private const int RACES_TO_PLAY = 100;

    private int _played;

    public int Played
    {
        get
        {
            return _played;
        }
        set
        {
            // Only increases are accepted: a lower or equal count does nothing, so nothing is
            // saved, reported or unlocked.
            if (value > _played)
            {
                _played = value;
                PreferencesWrapper.savePropery("AddictedToSpeedAchievement.Played", value);
                this.SendUpdate();

                // Every increase at or past 100 calls UnlockAchivement again; the base class's
                // splash flag keeps the popup from showing twice.
                if (_played >= RACES_TO_PLAY)
                {
                    UnlockAchivement("AddictedToSpeed");
                }
            }
        }
    }

    public override void Load()
    {
        _played = PreferencesWrapper.loadIntPropery("AddictedToSpeedAchievement.Played", 0);
    }

    public override float GetPercentage()
    {
        // For example, 37 races gives 0.37, and 150 races clamps to 1.
        return Mathf.Clamp01(_played / (float)RACES_TO_PLAY);
    }

    public override string GetGameCenterId()
    {
        return "AddictedToSpeed";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_ADDICTED_TO_SPEED";
    }

    public override string GetSteamId()
    {
        return "played";
    }

    protected override int GetValue()
    {
        return _played;
    }

    protected override void SetValue(int val)
    {
        // Writes only the field, with no save, report or unlock.
        _played = val;
    }
}
