/*
 * Flag achievement for beating Nerd: the first true set of BeatedNerd saves it, reports it and
 * unlocks "BeatNerd", and later sets do nothing.
 */
using UnityEngine;

public class BeatNerdAchievement : AAchievement
{
    private bool _beatedNerd;

    public bool BeatedNerd
    {
        get
        {
            return _beatedNerd;
        }
        set
        {
            // Guard on a false-to-true change, so the save, report and unlock run once.
            if (!_beatedNerd && value)
            {
                _beatedNerd = value;
                PreferencesWrapper.savePropery("BeatNerdAchievement.BeatedNerd", value);
                this.SendUpdate();
                if (_beatedNerd)
                {
                    UnlockAchivement("BeatNerd");
                }
                
            }
        }
    }

    public override void Load()
    {
        // Reads the saved flag, defaulting to false; nothing is reported at load.
        _beatedNerd = PreferencesWrapper.loadBoolPropery("BeatNerdAchievement.BeatedNerd", false);
    }

    public override float GetPercentage()
    {
        return BeatedNerd ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "BeatNerd";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_NERD";
    }

    public override string GetSteamId()
    {
        // The Steam id is "beat 4".
        return "beat 4";
    }

    protected override int GetValue()
    {
        return _beatedNerd ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any non-zero value counts as beaten; only the field changes.
        _beatedNerd = val != 0;
    }
}
