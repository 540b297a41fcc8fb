/*
 * Marks a tutorial step done when the player ship picks up a respawn bonus. Every RespawnBonus in
 * the scene gets an arrow and a taken-event subscription on initialize. Both are removed on
 * finalize.
 */
using System;
using UnityEngine;
using System.Linq;

[Serializable]
public class RespawnerUsed:TutorialCondition
{
    [NonSerialized]
    ABonus[] _bonuses;

    [NonSerialized]
    bool _bonusTaken;

    public override void InitializeCondition()
    {
        _bonusTaken = false;
        // All ABonus objects are fetched and narrowed to RespawnBonus; this array is reused on
        // finalize.
        _bonuses = ((ABonus[])UnityEngine.Object.FindObjectsOfType(typeof(ABonus))).Where(bonus=> bonus is RespawnBonus).ToArray();
        foreach(var bonus in _bonuses)
        {
            // Arrow placed 5 units above each respawn pickup.
            bonus.CreateArrowAbove(5);
            bonus.BonusTakenEvent += HandleBonusTakenEvent;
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
        foreach(var bonus in _bonuses)
        {
            bonus.FreeArrowAbove();
            bonus.BonusTakenEvent -= HandleBonusTakenEvent;
        }
    }

    public override bool IsConditionFulfill()
    {
        return _bonusTaken;
    }
}
