/*
 * Flag achievement for beating Duke: the first true set of BeatedDuke saves it, reports it and
 * unlocks "BeatDuke", and repeat or false sets do nothing.
 */
using UnityEngine;

public class BeatDukeAchievement : AAchievement
{
    private bool _beatedDuke;

    public bool BeatedDuke
    {
        get
        {
            return _beatedDuke;
        }
        set
        {
            // Only a false-to-true change runs the save, report and unlock, so each runs at most
            // once per session.
            if (!_beatedDuke && value)
            {
                _beatedDuke = value;
                PreferencesWrapper.savePropery("BeatDukeAchievement.BeatedDuke", value);
                this.SendUpdate();
                if (_beatedDuke)
                {
                    UnlockAchivement("BeatDuke");
                }
                
            }
        }
    }

    public override void Load()
    {
        // Load only reads the saved flag; it neither reports nor unlocks.
        _beatedDuke = PreferencesWrapper.loadBoolPropery("BeatDukeAchievement.BeatedDuke", false);
    }

    public override float GetPercentage()
    {
        return BeatedDuke ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "BeatDuke";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_DUKE";
    }

    public override string GetSteamId()
    {
        // The Steam id for this flag is "beat 0"; the other Beat achievements use "beat 1" to
        // "beat 7".
        return "beat 0";
    }

    protected override int GetValue()
    {
        return _beatedDuke ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any non-zero value counts as beaten, with no save or report.
        _beatedDuke = val != 0;
    }
}
