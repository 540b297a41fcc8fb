/*
 * Tutorial action that sets the player ship's quick-respawn count to the configured value, when a
 * player ship exists.
 */
using UnityEngine;
using System;

[Serializable]
public class SetQuickRespawnRespawn : TutorialAction
{
    public int Respawns;

    public SetQuickRespawnRespawn()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            playerShip.ShipEnergy.respawns.QuickRespawns = Respawns;
        }
    }
}
