/*
 * Tracks the most enemies killed in a single run of a count and unlocks "SerialKiller" at 3.
 * CurrentKilled holds the running count in memory and pushes any new best into MaxKilledEnemies.
 * That setter saves the best, reports it and checks the goal. Only the best is saved, loaded and
 * exposed through GetValue and SetValue.
 */
using UnityEngine;

public class SerialKillerAchievement : AAchievement
{
    private int _maxKilledEnemies;
    /// <summary>
    /// Running count; it is never saved or loaded, so it starts at 0 on each new instance.
    /// </summary>
    private int _currentKilled;

    public int MaxKilledEnemies
    {
        get { return _maxKilledEnemies; }
        set {
            // Only a new best passes; lower counts leave the record alone.
            if (value > _maxKilledEnemies)
            {
                _maxKilledEnemies = value;
                PreferencesWrapper.savePropery("SerialKillerAchievement.MaxKilledEnemies", value);
                SendUpdate();
                // Unlocks at ENEMIES_TO_KILL kills, where the percentage reaches 1.
                if (_maxKilledEnemies >= ENEMIES_TO_KILL)
                {
                    UnlockAchivement("SerialKiller");
                }
            }
        }
    }

    public int CurrentKilled 
    {
        get { return _currentKilled; }
        set {
            // The running count is set first, and it can go down, e.g. reset to 0, without
            // touching the best.
            _currentKilled = value;
            // With a best of 2, setting 3 makes 3 the new best; it is saved, reported, and the
            // achievement unlocks.
            if (_currentKilled > _maxKilledEnemies)
            {
                MaxKilledEnemies = _currentKilled;
            }
        }
    }
    private const int ENEMIES_TO_KILL = 3;

    public override void Load()
    {
        _maxKilledEnemies = PreferencesWrapper.loadIntPropery("SerialKillerAchievement.MaxKilledEnemies", 0);
    }

    public override float GetPercentage()
    {
        // 2 kills give about 0.67; 3 or more give 1.
        return Mathf.Clamp01(_maxKilledEnemies / (float)ENEMIES_TO_KILL);
    }

    public override string GetGameCenterId()
    {
        return "SerialKiller";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_SERIAL_KILLER";
    }

    public override string GetSteamId()
    {
        return "maxKills";
    }

    protected override int GetValue()
    {
        return _maxKilledEnemies;
    }

    protected override void SetValue(int val)
    {
        _maxKilledEnemies = val;
    }
}
