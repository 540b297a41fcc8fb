/*
 * Counts the gold collected, saving each rise and unlocking "GoldenAvatar" at 500000.
 * GetPercentage gives the share of that goal reached. Like the other achievements, it shows the
 * count to the base class through GetValue and SetValue.
 */
using System;
using UnityEngine;

[Serializable]
public class GoldenAvatarAchievement : AAchievement
{
    private const int GOLD_TO_COLLECT = 500000;

    private int _gold;

    public int Gold
    {
        get { return _gold; }
        set { 
            // Only increases are accepted; a smaller or equal total is ignored.
            if (value > _gold)
            {
                _gold = value;
                PreferencesWrapper.savePropery("GoldenAvatarAchievement.Gold", value);
                SendUpdate();
                // Each accepted rise at or past the goal calls the unlock again.
                if (_gold >= GOLD_TO_COLLECT)
                {
                    UnlockAchivement("GoldenAvatar");
                }
            }
        }
    }

    public override void Load()
    {
        _gold = PreferencesWrapper.loadIntPropery("GoldenAvatarAchievement.Gold", 0);
    }

    public override float GetPercentage()
    {
        // 125000 gold gives 0.25; amounts above the goal clamp to 1.
        return Mathf.Clamp01(_gold / (float)GOLD_TO_COLLECT);
    }

    public override string GetGameCenterId()
    {
        return "GoldenAvatar";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_GOLDEN_AVATAR";
    }

    public override string GetSteamId()
    {
        return "goldCollected";
    }

    protected override int GetValue()
    {
        return _gold;
    }

    protected override void SetValue(int val)
    {
        // Stores the value as given, even a lower one, without saving or unlocking.
        _gold = val;
    }
}
