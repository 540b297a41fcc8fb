/*
 * Counts nitro uses and unlocks "Nitroglycerine" at 50. Each increase is written to preferences
 * and reported before the goal is checked. GetValue and SetValue give the base class the raw
 * count.
 */
using UnityEngine;

public class NitroglycerineAchievement : AAchievement
{
    private const int REQUIRED_USE = 50;

    private int _used;

    public int Used
    {
        get { return _used; }
        set
        {
            // Values that do not exceed the current count are dropped.
            if (value > _used)
            {
                _used = value;
                PreferencesWrapper.savePropery("NitroglycerineAchievement.Used", value);
                SendUpdate();
                // Every accepted value of 50 or more calls the unlock again.
                if (_used >= REQUIRED_USE)
                {
                    UnlockAchivement("Nitroglycerine");
                }
            }
        }
    }
    public override void Load()
    {
        // Assigns the stored count directly, so loading triggers no update or unlock.
        _used = PreferencesWrapper.loadIntPropery("NitroglycerineAchievement.Used", 0);
    }

    public override float GetPercentage()
    {
        // 20 uses give 0.4; the clamp keeps counts above 50 at 1.
        return Mathf.Clamp01(_used / (float)REQUIRED_USE);
    }

    public override string GetGameCenterId()
    {
        return "Nitroglycerine";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_NITROGLYCERINE";
    }

    public override string GetSteamId()
    {
        return "requireUsedNitro";
    }

    protected override int GetValue()
    {
        return _used;
    }

    protected override void SetValue(int val)
    {
        _used = val;
    }
}
