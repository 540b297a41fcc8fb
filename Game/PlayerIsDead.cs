/*
 * Marks a tutorial step done once the player ship's health is reported at zero or below.
 * InitializeCondition subscribes to the ship's health event. The flag set by the handler stays
 * true until FinalizeCondition clears it.
 */
using System;
using UnityEngine;


[System.Serializable]
public class PlayerIsDead: TutorialCondition
{
    [NonSerialized]
    PlayerShip ship;

    [NonSerialized]
    bool wasDead;

    public PlayerIsDead()
    {
    }

    public override bool IsConditionFulfill()
    {
        return wasDead;
    }

    public override void InitializeCondition()
    {
        ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        ship.ShipEnergy.OnHealthEvent += PlayerHealthChanged;
    }

    public override void FinalizeCondition()
    {
        ship.ShipEnergy.OnHealthEvent -= PlayerHealthChanged;
        // The flag is reset on finalize rather than on initialize, so each run begins from the
        // state the previous run left.
        wasDead = false;
    }

    private void PlayerHealthChanged(int currentHp)
    {
        // Any reported HP at or below zero counts, e.g. 0 or -5.
        if(currentHp <= 0)
        {
            wasDead = true;
        }
    }
}
