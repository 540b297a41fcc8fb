/*
 * Tutorial action that sets the player's mine count to exactly the configured value, when a player
 * ship exists.
 */
using UnityEngine;
using System;

[Serializable]
public class SetPlayerMines : TutorialAction
{
    public int Ammo;

    public SetPlayerMines()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            playerShip.ShipFight.mines.Ammo = Ammo;
        }
    }
}
