/*
 * Counts online races played, saving and reporting each increase, and unlocks "OnlineRacer" at 25.
 * GetPercentage gives the share of 25 reached.
 */
using UnityEngine;

public class OnlineRacerAchievement : AAchievement
{
    private const int RACES_TO_PLAY = 25;

    private int _played;

    public int Played
    {
        get { return _played; }
        set {
            // The count only grows, because repeated or lower values are ignored.
            if (value > _played)
            {
                _played = value;
                PreferencesWrapper.savePropery("OnlineRacerAchievement.Played", value);
                SendUpdate();
                // Each accepted value from 25 up calls the unlock again, e.g. 25 and then 26.
                if (_played >= RACES_TO_PLAY)
                {
                    UnlockAchivement("OnlineRacer");
                }
            }
        }
    }

    public override void Load()
    {
        _played = PreferencesWrapper.loadIntPropery("OnlineRacerAchievement.Played", 0);
    }

    public override float GetPercentage()
    {
        // The float cast keeps the fraction: 5 races give 0.2, not 0.
        return Mathf.Clamp01((float)_played / RACES_TO_PLAY);
    }

    public override string GetGameCenterId()
    {
        return "OnlineRacer";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_ONLINE_RACER";
    }

    public override string GetSteamId()
    {
        return "onlinePlayed";
    }

    protected override int GetValue()
    {
        return _played;
    }

    protected override void SetValue(int val)
    {
        // Sets the count as given, without saving or unlocking.
        _played = val;
    }
}
