using UnityEngine;

/// <summary>
/// Unlocks after RACES_TO_SCORE scored races.
/// </summary>
public class FirstDutyAchievement : AAchievement
{
    private const int RACES_TO_SCORE = 10;

    private int _racesScored;

    public int RacesScored
    {
        get { return _racesScored; }
        set
        {
            // The count only grows. A smaller or equal value neither saves nor reports.
            if (value > _racesScored)
            {
                _racesScored = value;
                PreferencesWrapper.savePropery("FirstDutyAchievement.RacesScored", value);
                SendUpdate();
                if (_racesScored >= RACES_TO_SCORE)
                {
                    UnlockAchivement("FirstDuty");    
                }
            }
        }
    }

    public override void Load()
    {
        _racesScored = PreferencesWrapper.loadIntPropery("FirstDutyAchievement.RacesScored", 0);
    }

    /// <summary>
    /// The float cast avoids integer division. For example, 4 races gives 0.4 rather than 0.
    /// </summary>
    public override float GetPercentage()
    {
        return Mathf.Clamp01((float)_racesScored / RACES_TO_SCORE);
    }

    public override string GetGameCenterId()
    {
        return "FirstDuty";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_FIRST_DUTY";
    }

    public override string GetSteamId()
    {
        return "racersScored";
    }

    protected override int GetValue()
    {
        return _racesScored;
    }

    /// <summary>
    /// Sets the count directly, without the growth check, saving or reporting.
    /// </summary>
    protected override void SetValue(int val)
    {
        _racesScored = val;
    }
}
