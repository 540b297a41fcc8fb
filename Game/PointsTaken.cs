/*
 * Marks a tutorial step done when the player ship picks up a small points bonus. Every
 * SmallPointsBonus in the scene is subscribed and marked with an arrow on initialize. The same set
 * is unsubscribed and its arrows freed on finalize.
 */
using System;
using UnityEngine;
using System.Linq;

[Serializable]
public class PointsTaken:TutorialCondition
{
    [NonSerialized]
    ABonus[] _bonuses;

    [NonSerialized]
    bool _bonusTaken;

    public PointsTaken()
    {
    }

    public override void InitializeCondition()
    {
        _bonusTaken = false;
        // All ABonus objects are fetched and narrowed to SmallPointsBonus; finalize walks this
        // same array.
        _bonuses = ((ABonus[])UnityEngine.Object.FindObjectsOfType(typeof(ABonus))).Where(bonus=>bonus is SmallPointsBonus).ToArray();
        foreach(var bonus in _bonuses)
        {
            bonus.BonusTakenEvent += HandleBonusTakenEvent;
            // Arrow placed 4 units above each pickup.
            bonus.CreateArrowAbove(4);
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
            bonus.BonusTakenEvent -= HandleBonusTakenEvent;
            // Frees the arrow created on initialize.
            bonus.FreeArrowAbove();
        }
    }

    public override bool IsConditionFulfill()
    {
        return _bonusTaken;
    }
}
