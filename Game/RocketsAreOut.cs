/*
 * Reports the step done whenever the player's rocket ammo reads zero, checking it at each poll;
 * initialize only finds the ship and finalize does nothing.
 */
using System;
using UnityEngine;


[System.Serializable]
public class RocketsAreOut: TutorialCondition
{
    public RocketsAreOut()
    {
    }

    [NonSerialized]
    PlayerShip ship;
    public override bool IsConditionFulfill()
    {
        // Already true on the first poll if the ship starts with no rockets.
        return ship.ShipFight.rockets.Ammo == 0;
    }

    public override void InitializeCondition()
    {
        ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));

    }

    public override void FinalizeCondition()
    {

    }
}
