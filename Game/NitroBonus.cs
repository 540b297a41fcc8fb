/*
 * Adds nitrosToAdd nitro charges to the taking ship's movement mode, with voice and HUD feedback
 * for a player ship.
 */
using UnityEngine;

public class NitroBonus : ABonus
{
	public int nitrosToAdd = 1;
	
	public override void execute ()
	{
		ship.playBonusRing();
		// A ship with no ShipMovement still hears the ring but gets no nitros and no HUD feedback.
		if(ship.ShipMovement == null) return;
		ship.ShipMovement.mode.Nitros += nitrosToAdd;
		if(ship is PlayerShip)
		{
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
			showIcon(((PlayerShip)ship).Hud); 
			((PlayerShip)ship).Hud.ScaleNitros();
		}
	}
}
