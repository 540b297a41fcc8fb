/*
 * Keeps a one-time flag in preferences that unlocks "BeatSwan" the first time it becomes true.
 * Each accepted change is saved, then reported through SendUpdate, then unlocked, in that order.
 * The int GetValue and SetValue pair gives the base class the flag as 1 or 0.
 */
using UnityEngine;

public class BeatSwanAchievement : AAchievement
{
    private bool _beatedSwan;

    public bool BeatedSwan
    {
        get { return _beatedSwan; }
        set {
            // Only a change from false to true gets through, so assigning false never clears the
            // flag and a repeated true does nothing.
            if (!_beatedSwan && value) {
                _beatedSwan = value;
                PreferencesWrapper.savePropery("BeatSwanAchievement.BeatedSwan", value);
                SendUpdate();
                if (_beatedSwan)
                {
                    UnlockAchivement("BeatSwan");
                }
            }
        }
    }

    public override void Load()
    {
        // Writes the field directly, so loading saves nothing, sends no update and does not
        // unlock.
        _beatedSwan = PreferencesWrapper.loadBoolPropery("BeatSwanAchievement.BeatedSwan", false);
    }

    public override float GetPercentage()
    {
        return BeatedSwan ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "BeatSwan";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_SWAN";
    }

    public override string GetSteamId()
    {
        return "beat 8";
    }

    protected override int GetValue()
    {
        return _beatedSwan ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any nonzero value reads as true, e.g. 2 gives true; like Load, it skips saving and
        // unlocking.
        _beatedSwan = val == 0 ? false : true;
    }
}
