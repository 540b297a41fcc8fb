/*
 * Tutorial condition met once the player ship touches any track mine, which the mine reports
 * through its bonus-taken event. Initialization resets the flag and subscribes to every mine
 * present; finalization unsubscribes. Unlike the other pickup conditions, it shows no arrows.
 */
using System;
using System.Linq;

[Serializable]
public class ColideWithMine : TutorialCondition
{
    [System.NonSerialized]
    private ABonus[] _bonuses;
    [System.NonSerialized]
    private bool _bonusTaken;

    public ColideWithMine()
    {
    }

    public override void InitializeCondition()
    {
        _bonusTaken = false;
        _bonuses = ((ABonus[])UnityEngine.Object.FindObjectsOfType(typeof(ABonus))).Where(bonus => bonus is TrackMine).ToArray();
        foreach (ABonus bonus in _bonuses)
        {
            bonus.BonusTakenEvent += HandleBonusTakenEvent;
        }
    }

    private void HandleBonusTakenEvent(object sender, BonusTakenEventArgs e)
    {
        // Mines hit by ships other than the player's do not count.
        if (e.Ship is PlayerShip)
        {
            _bonusTaken = true;
        }
    }

    public override void FinalizeCondition()
    {
        foreach (ABonus bonus in _bonuses)
        {
            bonus.BonusTakenEvent -= HandleBonusTakenEvent;
        }
    }

    public override bool IsConditionFulfill()
    {
        return _bonusTaken;
    }
}
