/*
 * Tutorial action that sets the player ship's shields to exactly the configured value, when a
 * player ship exists.
 */
using System;
using UnityEngine;

[Serializable]
public class SetPlayerShields : TutorialAction
{
    public int Shields;

    public SetPlayerShields()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            playerShip.ShipEnergy.Shields = Shields;
        }
    }
}
