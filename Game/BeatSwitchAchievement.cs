/*
 * Holds a single persisted flag that unlocks "BeatSwitch" once it turns true. A setter call that
 * is accepted saves the flag under its preference key, sends an update and then unlocks. The base
 * class reads and writes the same flag as an int through GetValue and SetValue.
 */
using UnityEngine;

public class BeatSwitchAchievement : AAchievement
{
    private bool _beatedSwitch;

    public bool BeatedSwitch
    {
        get { return _beatedSwitch; }
        set
        {
            // A false-to-true change is the only case that passes; every other assignment is
            // dropped without saving or reporting.
            if (!_beatedSwitch && value) {
                _beatedSwitch = value;
                PreferencesWrapper.savePropery("BeatSwitchAchievement.BeatedSwitch", value);
                SendUpdate();
                if (_beatedSwitch)
                {
                    UnlockAchivement("BeatSwitch");
                }
            }
        }
    }

    public override void Load()
    {
        // Defaults to false when the key is absent, and it bypasses the setter's save, update and
        // unlock.
        _beatedSwitch = PreferencesWrapper.loadBoolPropery("BeatSwitchAchievement.BeatedSwitch", false);
    }

    public override float GetPercentage()
    {
        return BeatedSwitch ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "BeatSwitch";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_SWITCH";
    }

    public override string GetSteamId()
    {
        return "beat 9";
    }

    protected override int GetValue()
    {
        // Encodes the flag as 1 for true and 0 for false, so GetPercentage and this value always
        // agree.
        return _beatedSwitch ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        _beatedSwitch = val == 0 ? false : true;
    }
}
