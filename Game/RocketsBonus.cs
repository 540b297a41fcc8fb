/*
 * Adds rocketsToAdd rockets to the taking ship's launcher; a player ship also hears the pickup
 * voice and sees its HUD rocket icon scaled.
 */
using UnityEngine;

public class RocketsBonus : ABonus
{
	public int rocketsToAdd = 5;
	
	public override void execute ()
	{
		ship.playBonusRing();
		ship.ShipFight.rockets.Ammo += rocketsToAdd;
		if(ship is PlayerShip)
		{
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
			showIcon(((PlayerShip)ship).Hud); 
			((PlayerShip)ship).Hud.ScaleRocket();
		}
	}
}
