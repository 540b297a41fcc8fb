/*
 * Flag achievement for beating Shadow: the first true set of BeatedShadow saves it, reports it to
 * the achievement manager and unlocks "BeatShadow", and later sets are ignored.
 */
using UnityEngine;

public class BeatShadowAchievement : AAchievement
{
    private bool _beatedShadow;

    public bool BeatedShadow
    {
        get
        {
            return _beatedShadow;
        }
        set
        {
            // Only a false-to-true change acts, so repeat wins cause no further saves or reports,
            // and false never clears the flag.
            if (!_beatedShadow && value)
            {
                _beatedShadow = value;
                PreferencesWrapper.savePropery("BeatShadowAchievement.BeatedShadow", value);
                this.SendUpdate();
                
                if (_beatedShadow)
                {
                    UnlockAchivement("BeatShadow");
                }
                
            }
        }
    }

    public override void Load()
    {
        // Restores the saved flag, defaulting to false, without reporting or unlocking.
        _beatedShadow = PreferencesWrapper.loadBoolPropery("BeatShadowAchievement.BeatedShadow", false);
    }

    public override float GetPercentage()
    {
        return BeatedShadow ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "BeatShadow";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_SHADOW";
    }

    public override string GetSteamId()
    {
        // The Steam id is "beat 6".
        return "beat 6";
    }

    protected override int GetValue()
    {
        return _beatedShadow ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any non-zero value counts as beaten; nothing is saved.
        _beatedShadow = val != 0;
    }
}
