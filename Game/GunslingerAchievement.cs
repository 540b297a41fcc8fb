/*
 * Counts gun uses toward 1000. Rises are kept in memory at once, but the count is saved, reported
 * and checked for the "Gunslinger" unlock only when it has grown by more than 10 since the last
 * save.
 */
using UnityEngine;

public class GunslingerAchievement : AAchievement
{
    private const int REQUIRED_USE = 1000;

    private int _used;
    /// <summary>
    /// Count at the last save. It starts at 0 and Load leaves it there, so after a load the first
    /// save comes once the count passes 10.
    /// </summary>
    private int _prevUsed;

    /// <summary>
    /// Sets this achievement's report threshold to 0.05, overriding the base value.
    /// </summary>
    public override float MinPercentReport { get { return 0.05f; } }

    public int Used
    {
        get { return _used; }
        set {
            if (value > _used)
            {
                _used = value;
                // With _prevUsed at 0, values up to 10 stay in memory only; 11 saves, reports and
                // moves _prevUsed to 11, and the next save needs more than 21.
                if (_used > _prevUsed + 10)
                {
                    PreferencesWrapper.savePropery("GunslingerAchievement.Used", value);
                    SendUpdate();
                    // The unlock is checked only on these saving steps, so it fires on the first
                    // save at or past 1000.
                    if (_used >= REQUIRED_USE)
                    {
                        UnlockAchivement("Gunslinger");
                    }
                    _prevUsed = _used;
                }
            }
        }
    }

    public override void Load()
    {
        _used = PreferencesWrapper.loadIntPropery("GunslingerAchievement.Used", 0);
    }

    public override float GetPercentage()
    {
        return Mathf.Clamp01(_used / (float)REQUIRED_USE);
    }

    public override string GetGameCenterId()
    {
        return "Gunslinger";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_GUNSLINGER";
    }

    public override string GetSteamId()
    {
        return "requireUsedGun";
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
