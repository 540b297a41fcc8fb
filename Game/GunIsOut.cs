/*
 * Tutorial condition met while the player gun's ammo is exactly zero. InitializeCondition must run
 * first, because it finds the ship the check reads.
 */
using System;

[Serializable]
public class GunIsOut : TutorialCondition
{
    [System.NonSerialized]
    private PlayerShip ship;

    public GunIsOut()
    {
    }

    public override bool IsConditionFulfill()
    {
        return ship.ShipFight.gun.Ammo == 0;
    }

    public override void InitializeCondition()
    {
        ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
    }

    public override void FinalizeCondition()
    {
    }
}
