using UnityEngine;

/// <summary>
/// Stores a persisted win flag that unlocks "TrueWinner" on the first true assignment. Progress is
/// either 0 or 1, and the flag crosses to the base class as 1 or 0.
/// </summary>
public class TrueWinnerAchievement : AAchievement
{
    private bool _won;

    public bool Won
    {
        get { return _won; }
        set
        {
            // Only a false-to-true change is accepted; once won, the flag stays true.
            if (!_won && value)
            {
                _won = value;
                PreferencesWrapper.savePropery("TrueWinnerAchievement.Won", value);
                SendUpdate();
                if (_won)
                {
                    UnlockAchivement("TrueWinner");
                }
            }
        }
    }

    public override void Load()
    {
        // Reads false when no value is saved, without reporting or unlocking.
        _won = PreferencesWrapper.loadBoolPropery("TrueWinnerAchievement.Won", false);
    }

    public override float GetPercentage()
    {
        return Won ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "TrueWinner";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_TRUE_WINNER";
    }

    public override string GetSteamId()
    {
        return "onlonePlayed";
    }

    protected override int GetValue()
    {
        return _won ? 1 : 0;
    }

    protected override void SetValue(int val)
    {
        // Any nonzero value means won, e.g. 3 gives true.
        _won = val == 0 ? false : true;
    }
}
