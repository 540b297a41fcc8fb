/*
 * Counts dynamite uses, saving and reporting each increase, and unlocks "MrDynamite" at 25. The
 * fraction of 25 reached is what GetPercentage returns.
 */
using UnityEngine;

public class MrDynamiteAchievement : AAchievement
{
    private const int REQUIRED_USE = 25;

    private int _used;

    public int Used
    {
        get { return _used; }
        set
        {
            // Equal or lower values are ignored, so the saved count never drops.
            if (value > _used)
            {
                _used = value;
                PreferencesWrapper.savePropery("MrDynamiteAchievement.Used", value);
                SendUpdate();
                // After 25 is reached, each further accepted use calls the unlock again.
                if (_used >= REQUIRED_USE)
                {
                    UnlockAchivement("MrDynamite");
                }
            }
        }
    }

    public override void Load()
    {
        _used = PreferencesWrapper.loadIntPropery("MrDynamiteAchievement.Used", 0);
    }

    public override float GetPercentage()
    {
        // 10 uses give 0.4; anything from 25 up gives 1.
        return Mathf.Clamp01(_used / (float)REQUIRED_USE);
    }

    public override string GetGameCenterId()
    {
        return "MrDynamite";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_MR_DYNAMITE";
    }

    public override string GetSteamId()
    {
        return "requireUsedMine";
    }

    protected override int GetValue()
    {
        return _used;
    }

    protected override void SetValue(int val)
    {
        // Writes the field directly, skipping the save and the unlock.
        _used = val;
    }
}
