/*
 * Tutorial action that subtracts the configured Ammo from the player's mine count when a player
 * ship exists.
 */
using UnityEngine;
using System;

[Serializable]
public	class TakePlayerMines : TutorialAction 
{
	public int Ammo;
	
	public TakePlayerMines()
	{
	}
	
	public override void Execute() {
		PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
		if (playerShip != null) {
			playerShip.ShipFight.mines.Ammo -= Ammo;
		}
	}
}
