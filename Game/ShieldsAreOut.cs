/*
 * Reports the step done whenever the player's shield count reads zero, checked at each poll;
 * initialize only finds the ship and finalize does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class ShieldsAreOut: TutorialCondition
{
    public ShieldsAreOut()
    {
    }

    [NonSerialized]
    PlayerShip ship;
    public override bool IsConditionFulfill()
    {
        // Already true on the first poll if the ship starts with no shields.
        return ship.ShipEnergy.Shields == 0;
    }

    public override void InitializeCondition()
    {
        ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));

    }

    public override void FinalizeCondition()
    {

    }
}
