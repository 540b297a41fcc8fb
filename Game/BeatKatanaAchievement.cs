/*
 * Flag achievement for beating Katana: the first true set of BeatedKatana saves it, reports it to
 * the achievement manager and unlocks "BeatKatana", and all later sets are ignored.
 */
using UnityEngine;

public class BeatKatanaAchievement : AAchievement
{
    private bool _beatedKatana;

    public bool BeatedKatana
    {
        get
        {
            return _beatedKatana;
        }
        set
        {
            // Acts only on a false-to-true change, so a saved win cannot be cleared by setting
            // false.
            if (!_beatedKatana && value)
            {
                _beatedKatana = value;
                PreferencesWrapper.savePropery("BeatKatanaAchievement.BeatedKatana", value);
                this.SendUpdate();
                if (_beatedKatana)
                {
                    UnlockAchivement("BeatKatana");
                }
                
            }
        }
    }

    public override void Load()
    {
        // Restores the flag from preferences, defaulting to false, without reporting or unlocking.
        _beatedKatana = PreferencesWrapper.loadBoolPropery("BeatKatanaAchievement.BeatedKatana", false);
    }

    public override float GetPercentage()
    {
        // Progress is 0 before the win and 1 after.
        return BeatedKatana ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "BeatKatana";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_KATANA";
    }

    public override string GetSteamId()
    {
        return "beat 2";
    }

    protected override int GetValue()
    {
        return _beatedKatana ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any non-zero value counts as beaten, without saving.
        _beatedKatana = val != 0;
    }
}
