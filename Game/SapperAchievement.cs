/*
 * Counts things destroyed and unlocks "Sapper" at 10. Each increase is persisted and reported
 * through SendUpdate before the goal check. The raw count moves to and from the base class as an
 * int.
 */
using UnityEngine;

public class SapperAchievement : AAchievement
{
    private const int REQUIRED_DESTROY = 10;

    private int _destroyed;

    public int Destroyed
    {
        get { return _destroyed; }
        set
        {
            // Equal or lower values are dropped, so the count only rises.
            if (value > _destroyed)
            {
                _destroyed = value;
                PreferencesWrapper.savePropery("SapperAchievement.Destroyed", value);
                SendUpdate();
                // Every accepted value from 10 up calls the unlock again.
                if (_destroyed >= REQUIRED_DESTROY)
                {
                    UnlockAchivement("Sapper");
                }
            }
        }
    }

    public override void Load()
    {
        _destroyed = PreferencesWrapper.loadIntPropery("SapperAchievement.Destroyed", 0);
    }

    public override float GetPercentage()
    {
        // Reads through the Destroyed getter, which returns the same field; 3 destroyed give 0.3.
        return Mathf.Clamp01((float)Destroyed / REQUIRED_DESTROY);
    }

    public override string GetGameCenterId()
    {
        return "Sapper";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_SAPPER";
    }

    public override string GetSteamId()
    {
        return "requireDestroyed";
    }

    protected override int GetValue()
    {
        return _destroyed;
    }

    protected override void SetValue(int val)
    {
        // Assigns directly, without saving or unlocking.
        _destroyed = val;
    }
}
