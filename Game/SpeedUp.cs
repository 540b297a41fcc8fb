/*
 * A start trigger calls speedUp with allowsBreaking on the taking ship's movement; an end trigger
 * calls speedUpEnd.
 */
using UnityEngine;

public class SpeedUp : ABonus {
	
	public bool startSpeedUp = true;
	public bool allowsBreaking = true;
	
	public override void execute ()
	{
		hiddenable = false;

		if(startSpeedUp == true)
		{
			ship.ShipMovement.speedUp(allowsBreaking);
		}
		else
		{
			ship.ShipMovement.speedUpEnd();
		}
	}
}
