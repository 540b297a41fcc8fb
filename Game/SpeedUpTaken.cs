/*
 * Marks a tutorial step done when the player ship takes a speed-up. Every SpeedUp in the scene is
 * subscribed and marked with an arrow on initialize. The same array is unsubscribed and its arrows
 * freed on finalize.
 */
using System;
using UnityEngine;

[Serializable]
public class SpeedUpTaken: TutorialCondition
{
    [NonSerialized]
    SpeedUp[] _speedUps;

    [NonSerialized]
    bool _bonusTaken;

    public override void InitializeCondition()
    {
        _bonusTaken = false;
        // Unlike the bonus conditions, the result is cast straight to SpeedUp[] with no filtering.
        _speedUps = (SpeedUp[])UnityEngine.Object.FindObjectsOfType(typeof(SpeedUp));
        foreach(var speedup in _speedUps)
        {
            speedup.BonusTakenEvent += HandleBonusTakenEvent;
            // Arrow placed 4 units above each speed-up.
            speedup.CreateArrowAbove(4);
        }
    }

    private void HandleBonusTakenEvent (object sender, BonusTakenEventArgs e)
    {
        // Only the player's pickups count.
        if(e.Ship is PlayerShip)
        {
            _bonusTaken = true;
        }
    }

    public override void FinalizeCondition()
    {
        foreach(var speedup in _speedUps)
        {
            speedup.BonusTakenEvent -= HandleBonusTakenEvent;
            speedup.FreeArrowAbove();
        }
    }

    public override bool IsConditionFulfill()
    {
        return _bonusTaken;
    }
}
