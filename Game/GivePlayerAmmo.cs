/*
 * Tutorial action that adds the configured Ammo to the player gun's ammo, and does nothing when no
 * player ship is found.
 */
using UnityEngine;
using System;

[Serializable]
public class GivePlayerAmmo : TutorialAction
{
    public int Ammo;

    public GivePlayerAmmo()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            playerShip.ShipFight.gun.Ammo += Ammo;
        }
    }
}
