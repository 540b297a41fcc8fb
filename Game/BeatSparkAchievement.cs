/*
 * Flag achievement for beating Spark: the first true set of BeatedSpark saves it, reports it and
 * unlocks "BeatSpark", and all later sets are ignored.
 */
using UnityEngine;

public class BeatSparkAchievement : AAchievement
{
    private bool _beatedSpark;

    public bool BeatedSpark
    {
        get
        {
            return _beatedSpark;
        }
        set
        {
            // Acts only on a false-to-true change, so the unlock and report run once per session.
            if (!_beatedSpark && value)
            {
                _beatedSpark = value;
                PreferencesWrapper.savePropery("BeatSparkAchievement.BeatedSpark", value);
                this.SendUpdate();
                
                if (_beatedSpark)
                {
                    UnlockAchivement("BeatSpark");
                }
                
            }
        }
    }

    public override void Load()
    {
        // Reads the saved flag only; nothing is reported at load.
        _beatedSpark = PreferencesWrapper.loadBoolPropery("BeatSparkAchievement.BeatedSpark", false);
    }

    public override float GetPercentage()
    {
        return BeatedSpark ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        // This Game Center id is spelled "Beatspark" with a lower-case s, so GetGameCenterF2SId
        // gives "Beatsparks".
        return "Beatspark";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_SPARK";
    }

    public override string GetSteamId()
    {
        return "beat 7";
    }

    protected override int GetValue()
    {
        return _beatedSpark ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any non-zero value counts as beaten, with no save.
        _beatedSpark = val != 0;
    }
}
