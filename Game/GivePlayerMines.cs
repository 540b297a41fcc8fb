/*
 * Tutorial action that adds the configured Ammo to the player's mine count, and does nothing when
 * no player ship is found.
 */
using UnityEngine;
using System;

[Serializable]
public class GivePlayerMines : TutorialAction
{
    public int Ammo;

    public GivePlayerMines()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            playerShip.ShipFight.mines.Ammo += Ammo;
        }
    }
}
