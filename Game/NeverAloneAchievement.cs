/*
 * Stores a persisted flag that unlocks "NeverAlone" the first time it is set true. GetPercentage
 * is all or nothing, and the flag crosses to the base class as 1 or 0.
 */
using UnityEngine;

public class NeverAloneAchievement : AAchievement
{
    private bool _played;

    public bool Played
    {
        get { return _played; }
        set {
            // Only a false-to-true change is accepted, so the flag cannot be reset through this
            // setter.
            if (!_played && value)
            {
                _played = value;
                PreferencesWrapper.savePropery("NeverAloneAchievement.Played", value);
                SendUpdate();
                if (_played)
                {
                    UnlockAchivement("NeverAlone");
                }
            }
        }
    }

    public override void Load()
    {
        // Missing keys load as false, and nothing is saved, sent or unlocked here.
        _played = PreferencesWrapper.loadBoolPropery("NeverAloneAchievement.Played", false);
    }

    public override float GetPercentage()
    {
        return Played ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "NeverAlone";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_NEVER_ALONE";
    }

    public override string GetSteamId()
    {
        return "onlineFirstPlay";
    }

    protected override int GetValue()
    {
        return _played ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any nonzero input counts as true, e.g. 5 gives true.
        _played = val == 0 ? false : true;
    }
}
