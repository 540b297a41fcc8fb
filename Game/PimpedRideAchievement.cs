/*
 * Counts owned upgrades and unlocks "PimpedRide" at 5. On each increase the setter saves under its
 * preference key, sends an update, then checks the goal. The base class reads and restores the
 * count as an int.
 */
using UnityEngine;

public class PimpedRideAchievement : AAchievement
{
    private const int MAX_UPGRADES = 5;

    private int _ownedUpgrades;

    public int OwnedUpgrades
    {
        get { return _ownedUpgrades; }
        set
        {
            // A smaller or equal count is ignored, so a lost upgrade never lowers the saved value.
            if (value > _ownedUpgrades)
            {
                _ownedUpgrades = value;
                PreferencesWrapper.savePropery("PimpedRideAchievement.OwnedUpgrades", value);
                SendUpdate();
                // Each accepted count of 5 or more calls the unlock again.
                if (_ownedUpgrades >= MAX_UPGRADES)
                {
                    UnlockAchivement("PimpedRide");
                }
            }
        }
    }

    public override void Load()
    {
        _ownedUpgrades = PreferencesWrapper.loadIntPropery("PimpedRideAchievement.OwnedUpgrades", 0);
    }

    public override float GetPercentage()
    {
        // 2 upgrades give 0.4; 5 or more give 1.
        return Mathf.Clamp01((float)_ownedUpgrades / MAX_UPGRADES);
    }

    public override string GetGameCenterId()
    {
        return "PimpedRide";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_PIMPED_RIDE";
    }

    public override string GetSteamId()
    {
        return "upgradesUnlocked";
    }

    protected override int GetValue()
    {
        return _ownedUpgrades;
    }

    protected override void SetValue(int val)
    {
        // Stores any value directly, lower ones included, with no save.
        _ownedUpgrades = val;
    }
}
