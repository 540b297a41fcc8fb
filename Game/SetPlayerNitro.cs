/*
 * Tutorial action that sets the player movement mode's nitro count to exactly Nitros, when a
 * player ship exists.
 */
using System;
using UnityEngine;

[Serializable]
public class SetPlayerNitro : TutorialAction
{
    public int Nitros;

    public SetPlayerNitro()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            playerShip.ShipMovement.mode.Nitros = Nitros;
        }
    }
}
