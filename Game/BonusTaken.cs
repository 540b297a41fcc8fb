/*
 * Tutorial condition met once the player ship picks up any one of the watched bonuses present when
 * it starts. Initialization collects those bonuses, marks each with an arrow 5 units up and
 * listens for pickups. Finalization removes the arrows and handlers, so it must follow an
 * initialization that filled the array.
 */
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class BonusTaken : TutorialCondition
{
    [System.NonSerialized]
    private ABonus[] _bonuses;
    [System.NonSerialized]
    private bool _bonusTaken;

    public BonusTaken()
    {
    }

    public override void InitializeCondition()
    {
        _bonusTaken = false;
        // Only energy, gun, mines, nitro, shield and small-points bonuses are watched; any other
        // ABonus subtype, such as a track mine, is left out.
        _bonuses = ((ABonus[])UnityEngine.Object.FindObjectsOfType(typeof(ABonus))).Where(bonus => bonus is EnergyBonus || bonus is GunBonus || bonus is MinesBonus || bonus is NitroBonus || bonus is ShieldBonus || bonus is SmallPointsBonus).ToArray();
        foreach (ABonus bonus in _bonuses)
        {
            bonus.CreateArrowAbove(5);
            bonus.BonusTakenEvent += HandleBonusTakenEvent;
        }
    }

    private void HandleBonusTakenEvent(object sender, BonusTakenEventArgs e)
    {
        if (e.Ship is PlayerShip)
        {
            _bonusTaken = true;
        }
    }

    public override void FinalizeCondition()
    {
        foreach (ABonus bonus in _bonuses)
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
