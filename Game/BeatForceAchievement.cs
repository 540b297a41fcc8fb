/*
 * Flag achievement for beating Force: setting BeatedForce to true for the first time saves it,
 * reports it and unlocks "BeatForce", and later sets are ignored.
 */
using UnityEngine;

public class BeatForceAchievement : AAchievement
{
    private bool _beatedForce;

    public bool BeatedForce
    {
        get
        {
            return _beatedForce;
        }
        set
        {
            // Setting true again, or setting false, does nothing, so a saved win is never cleared
            // through this setter.
            if (!_beatedForce && value)
            {
                _beatedForce = value;
                PreferencesWrapper.savePropery("BeatForceAchievement.BeatedForce", value);
                this.SendUpdate();
                if (_beatedForce)
                {
                    UnlockAchivement("BeatForce");
                }
                
            }
        }
    }

    public override void Load()
    {
        // Only restores the saved flag; nothing is sent to the manager or unlocked at load.
        _beatedForce = PreferencesWrapper.loadBoolPropery("BeatForceAchievement.BeatedForce", false);
    }

    public override float GetPercentage()
    {
        // Returns 1 once beaten and 0 otherwise.
        return BeatedForce ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "BeatForce";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_FORCE";
    }

    public override string GetSteamId()
    {
        return "beat 1";
    }

    protected override int GetValue()
    {
        return _beatedForce ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any non-zero value means beaten; the field is written without saving.
        _beatedForce = val != 0;
    }
}
