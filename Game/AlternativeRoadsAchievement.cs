/*
 * One-shot flag achievement: the first time Unlocked is set to true it is saved, reported to the
 * achievement manager and unlocked as "AlternativeRoads", and every later set is ignored.
 */
using UnityEngine;

public class AlternativeRoadsAchievement : AAchievement
{
    private bool _unlocked;

    public bool Unlocked
    {
        get
        {
            return _unlocked;
        }
        set
        {
            // Only a false-to-true change acts, so setting false never clears a saved unlock.
            if (!_unlocked && value)
            {
                _unlocked = value;
                PreferencesWrapper.savePropery("AlternativeRoadsAchievement.Unlocked", value);
                this.SendUpdate();
                // The field is already true at this point, so every accepted set leads to the
                // unlock.
                if (_unlocked)
                {
                    UnlockAchivement("AlternativeRoads");
                }
            }
        }
    }

    public override void Load()
    {
        _unlocked = PreferencesWrapper.loadBoolPropery("AlternativeRoadsAchievement.Unlocked", false);
    }

    public override float GetPercentage()
    {
        // Progress is all or nothing, 0 or 1.
        return _unlocked ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "AlternativeRoads";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_ALTERNATIVE_ROADS";
    }

    public override string GetSteamId()
    {
        return "roadUnlocked";
    }

    protected override int GetValue()
    {
        return _unlocked ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any non-zero value counts as unlocked; nothing is saved or reported.
        _unlocked = val != 0;
    }
}
