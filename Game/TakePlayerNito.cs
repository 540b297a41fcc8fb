/*
 * Tutorial action that subtracts Nitros from the nitro count of the player's movement mode when a
 * player ship exists.
 */
using UnityEngine;
using System;

[Serializable]
public	class TakePlayerNito : TutorialAction 
{
	public int Nitros;
	
	public TakePlayerNito()
	{
	}
	
	public override void Execute() {
		PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
		if (playerShip != null) {
			playerShip.ShipMovement.mode.Nitros -= Nitros;
		}
	}
}
