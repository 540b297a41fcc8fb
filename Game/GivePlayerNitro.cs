/*
 * Tutorial action that adds Nitros to the nitro count of the player ship's movement mode, and does
 * nothing without a player ship.
 */
using System;
using UnityEngine;

[Serializable]
public class GivePlayerNitro : TutorialAction {
    public int Nitros;

    public GivePlayerNitro()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            playerShip.ShipMovement.mode.Nitros += Nitros;
        }
    }
}
