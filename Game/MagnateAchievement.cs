/*
 * Records how many ships are owned and unlocks "Magnate" at 7. The setter saves and reports every
 * value it gets, and GetPercentage gives the share of 7 owned.
 */
using UnityEngine;

public class MagnateAchievement : AAchievement
{
    private const int MAX_SHIPS = 7;

    private int _ownedShips;

    public int OwnedShips
    {
        get { return _ownedShips; }
        set {
            // There is no increase check, so a lower or equal count is also saved and reported.
            _ownedShips = value;
            PreferencesWrapper.savePropery("MagnateAchievement.OwnedShips", value);
            SendUpdate();
            // Any assignment of 7 or more calls the unlock, including repeated ones.
            if (_ownedShips >= MAX_SHIPS)
            {
                UnlockAchivement("Magnate");
            }
        }
    }

    public override void Load()
    {
        _ownedShips = PreferencesWrapper.loadIntPropery("MagnateAchievement.OwnedShips", 0);
    }

    public override float GetPercentage()
    {
        // 3 ships give about 0.43.
        return Mathf.Clamp01((float)_ownedShips / MAX_SHIPS);
    }

    public override string GetGameCenterId()
    {
        return "Magnate";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_MAGNATE";
    }

    public override string GetSteamId()
    {
        return "shipsOwn";
    }

    protected override int GetValue()
    {
        return _ownedShips;
    }

    protected override void SetValue(int val)
    {
        _ownedShips = val;
    }
}
