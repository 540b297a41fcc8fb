/*
 * Tutorial action that subtracts the configured Ammo from the player's rocket count when a player
 * ship exists.
 */
using UnityEngine;
using System;

[Serializable]
public	class TakePlayerRockets : TutorialAction 
{
	public int Ammo;
	
	public TakePlayerRockets()
	{
	}
	
	public override void Execute() {
		PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
		if (playerShip != null) {
			playerShip.ShipFight.rockets.Ammo -= Ammo;
		}
	}
}
