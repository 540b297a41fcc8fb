/*
 * Marks a tutorial step done when the player finishes a lap in Time seconds or less. Lap duration
 * is derived from the ship's stats on each LapChangeEvent, and laps under one second are skipped.
 */
using System;
using UnityEngine;

[Serializable]
public class LapFinishedInTimeLess: TutorialCondition
{
    /// <summary>
    /// Upper bound for a passing lap, inclusive.
    /// </summary>
    public float Time;

    [NonSerialized]
    private PlayerShip _ship;
    [NonSerialized]
    bool _lapFinished;

    private void HandleLapFinished(int lap, Ship ship)
    {
        // With at most one lap recorded, total time stands in for the duration; otherwise the last
        // two entries are subtracted, e.g. 40 and 95 give 55.
        float lastLapTime = _ship.Stats.TotalTime;
        if(_ship.Stats.LapTime.Count > 1)
        {
            lastLapTime = _ship.Stats.LapTime[_ship.Stats.LapTime.Count-1] - _ship.Stats.LapTime[_ship.Stats.LapTime.Count-2];
        }

        // Durations below one second never pass, however small Time is.
        if(lastLapTime < 1)
        {
            return;
        }

        // Inclusive: with Time 60, a lap of exactly 60 passes, so accepted laps fall between 1 and
        // Time.
        if(lastLapTime <= Time)
        {
            _lapFinished = true;
        }
    }
    public override void InitializeCondition()
    {
        _lapFinished = false;

        _ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        _ship.Stats.LapChangeEvent += HandleLapFinished;
    }

    public override void FinalizeCondition()
    {
        _ship.Stats.LapChangeEvent -= HandleLapFinished;
    }

    public override bool IsConditionFulfill()
    {
        return _lapFinished;
    }
}
