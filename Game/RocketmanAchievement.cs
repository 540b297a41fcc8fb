/*
 * Counts rocket uses toward 100, saving and reporting each increase and unlocking "Rocketman" at
 * the goal. GetPercentage returns the clamped share of 100.
 */
using UnityEngine;

public class RocketmanAchievement : AAchievement
{
    private const int REQUIRED_USE = 100;

    private int _used;

    public int Used
    {
        get { return _used; }
        set
        {
            // Only larger values are taken, so the count never decreases.
            if (value > _used)
            {
                _used = value;
                PreferencesWrapper.savePropery("RocketmanAchievement.Used", value);
                SendUpdate();
                // Once at 100 or more, each further accepted use calls the unlock again.
                if (_used >= REQUIRED_USE)
                {
                    UnlockAchivement("Rocketman");
                }
            }
        }
    }

    public override void Load()
    {
        _used = PreferencesWrapper.loadIntPropery("RocketmanAchievement.Used", 0);
    }

    public override float GetPercentage()
    {
        // 45 uses give 0.45; 130 give 1 after clamping.
        return Mathf.Clamp01((float)_used / REQUIRED_USE);
    }

    public override string GetGameCenterId()
    {
        return "Rocketman";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_ROCKETMAN";
    }

    public override string GetSteamId()
    {
        return "requireUsedRocket";
    }

    protected override int GetValue()
    {
        return _used;
    }

    protected override void SetValue(int val)
    {
        // Sets the field directly and skips the save and unlock.
        _used = val;
    }
}
