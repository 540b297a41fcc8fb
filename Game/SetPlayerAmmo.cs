/*
 * Tutorial action that sets the player gun's ammo to exactly the configured value, unlike the
 * adding and subtracting actions.
 */
using UnityEngine;
using System;

[Serializable]
public class SetPlayerAmmo : TutorialAction
{
    public int Ammo;

    public SetPlayerAmmo()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            playerShip.ShipFight.gun.Ammo = Ammo;
        }
    }
}
