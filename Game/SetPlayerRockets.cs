/*
 * Tutorial action that sets the player's rocket count to exactly the configured value, when a
 * player ship exists.
 */
using UnityEngine;
using System;


[Serializable]
public class SetPlayerRockets : TutorialAction
{
    public int Ammo;

    public SetPlayerRockets()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            playerShip.ShipFight.rockets.Ammo = Ammo;
        }
    }
}
