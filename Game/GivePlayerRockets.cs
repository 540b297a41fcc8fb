/*
 * Tutorial action that adds the configured Ammo to the player's rocket count, and does nothing
 * when no player ship is found.
 */
using UnityEngine;
using System;

[Serializable]
public class GivePlayerRockets : TutorialAction
{
    public int Ammo;

    public GivePlayerRockets()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            playerShip.ShipFight.rockets.Ammo += Ammo;
        }
    }
}
