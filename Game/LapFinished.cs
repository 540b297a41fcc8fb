/*
 * Marks a tutorial step done when the player ship finishes a lap lasting at least one second.
 * InitializeCondition subscribes to the ship's LapChangeEvent. The handler works out the last
 * lap's duration from the ship's stats and sets the flag that IsConditionFulfill returns.
 */
using System;
using UnityEngine;

[Serializable]
public class LapFinished:TutorialCondition
{
    [NonSerialized]
    private PlayerShip _ship;
    [NonSerialized]
    bool _lapFinished;

    private void HandleLapFinished(int lap, Ship ship)
    {
        // With at most one recorded lap time, the duration is taken from the ship's total time.
        float lastLapTime = _ship.Stats.TotalTime;
        if(_ship.Stats.LapTime.Count > 1)
        {
            // Otherwise the last two LapTime entries are subtracted, e.g. 40 and 95 give a
            // 55-second lap.
            lastLapTime = _ship.Stats.LapTime[_ship.Stats.LapTime.Count-1] - _ship.Stats.LapTime[_ship.Stats.LapTime.Count-2];
        }

        // Durations under one second are ignored and leave the flag unset.
        if(lastLapTime < 1)
        {
            return;
        }

        _lapFinished = true;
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
