/*
 * Marks a tutorial step done when the player ship picks up a nitro bonus. InitializeCondition
 * finds every NitroBonus in the scene, subscribes to its taken event and raises an arrow above it;
 * FinalizeCondition undoes both for the same array.
 */
using System;
using UnityEngine;
using System.Linq;

[Serializable]
public class NitroTaken: TutorialCondition
{
    [NonSerialized]
    ABonus[] _bonuses;

    [NonSerialized]
    bool _bonusTaken;

    public override void InitializeCondition()
    {
        _bonusTaken = false;
        // All ABonus objects are fetched and filtered to NitroBonus; the same array is walked
        // again on finalize.
        _bonuses = ((ABonus[])UnityEngine.Object.FindObjectsOfType(typeof(ABonus))).Where(bonus=> bonus is NitroBonus).ToArray();
        foreach(var bonus in _bonuses)
        {
            bonus.BonusTakenEvent += HandleBonusTakenEvent;
            // Arrow placed 5 units above each nitro pickup.
            bonus.CreateArrowAbove(5);
        }
    }

    private void HandleBonusTakenEvent (object sender, BonusTakenEventArgs e)
    {
        // Pickups by other ships are ignored.
        if(e.Ship is PlayerShip)
        {
            _bonusTaken = true;
        }
    }

    public override void FinalizeCondition()
    {
        foreach(var bonus in _bonuses)
        {
            bonus.BonusTakenEvent -= HandleBonusTakenEvent;
            // Removes the arrow created in InitializeCondition.
            bonus.FreeArrowAbove();
        }
    }

    public override bool IsConditionFulfill()
    {
        return _bonusTaken;
    }

}
