/*
 * Keeps a persisted liked flag that unlocks "WeldedexFan" the first time it is set true. Progress
 * is 0 or 1, and the base class gets the flag as 1 or 0.
 */
using UnityEngine;

public class WeldedexFanAchievement : AAchievement
{
    private bool _liked;

    public bool Liked
    {
        get { return _liked; }
        set
        {
            // A false-to-true change is the only one accepted, so the flag cannot be turned back
            // off here.
            if (!_liked && value) {
                _liked = value;
                PreferencesWrapper.savePropery("WeldedexFanAchievement.Liked", value);
                SendUpdate();
                if (_liked)
                {
                    UnlockAchivement("WeldedexFan");
                }
            }
        }
    }

    public override void Load()
    {
        // Loads false when the key is absent, and it bypasses the setter's save and unlock.
        _liked = PreferencesWrapper.loadBoolPropery("WeldedexFanAchievement.Liked", false);
    }

    public override float GetPercentage()
    {
        return Liked ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "WeldedexFan";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_FAN";
    }

    public override string GetSteamId()
    {
        return "linked";
    }
    protected override int GetValue()
    {
        return _liked ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any nonzero value reads as true.
        _liked = val == 0 ? false : true;
    }
}
