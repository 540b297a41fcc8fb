/*
 * Tutorial action that subtracts the configured Ammo from the player gun's ammo when a player ship
 * exists.
 */
using UnityEngine;
using System;

[Serializable]
public	class TakePlayerAmmo : TutorialAction 
{
	public int Ammo;
	
	public TakePlayerAmmo()
	{
	}
	
	public override void Execute() {
		PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
		if (playerShip != null) {
			playerShip.ShipFight.gun.Ammo -= Ammo;
		}
	}
}
