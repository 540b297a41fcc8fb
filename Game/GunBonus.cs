/*
 * Adds ammoToAdd rounds to the taking ship's gun; a player ship also hears the pickup voice and
 * sees its HUD gun icon shown and scaled.
 */
using UnityEngine;

public class GunBonus : ABonus
{
	public int ammoToAdd = 50;

	public override void execute ()
	{
		ship.playBonusRing();
		ship.ShipFight.gun.Ammo += ammoToAdd;
		if(ship is PlayerShip)
		{
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
			showIcon(((PlayerShip)ship).Hud); 
			((PlayerShip)ship).Hud.ScaleGun();
		}
	}
}
