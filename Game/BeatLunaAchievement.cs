/*
 * Flag achievement for beating Luna: the first true set of BeatedLuna saves it, reports it and
 * unlocks "BeatLuna", and repeats are ignored.
 */
using UnityEngine;

public class BeatLunaAchievement : AAchievement
{
    private bool _beatedLuna;

    public bool BeatedLuna
    {
        get
        {
            return _beatedLuna;
        }
        set
        {
            // Only a false-to-true change saves, reports and unlocks; setting false does nothing.
            if (!_beatedLuna && value)
            {
                _beatedLuna = value;
                PreferencesWrapper.savePropery("BeatLunaAchievement.BeatedLuna", value);
                this.SendUpdate();
                if (_beatedLuna)
                {
                    UnlockAchivement("BeatLuna");
                }
                
            }
        }
    }

    public override void Load()
    {
        // Only reads the saved flag; it does not report to the manager.
        _beatedLuna = PreferencesWrapper.loadBoolPropery("BeatLunaAchievement.BeatedLuna", false);
    }

    public override float GetPercentage()
    {
        return BeatedLuna ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "BeatLuna";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_LUNA";
    }

    public override string GetSteamId()
    {
        // The Steam id is "beat 3".
        return "beat 3";
    }

    protected override int GetValue()
    {
        return _beatedLuna ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any non-zero value means beaten, with no save or report.
        _beatedLuna = val != 0;
    }
}
