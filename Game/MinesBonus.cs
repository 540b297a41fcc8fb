/*
 * Adds minesToAdd mines to the taking ship's mine launcher; a player ship also hears the pickup
 * voice and sees its HUD mines icon scaled.
 */
using UnityEngine;

public class MinesBonus : ABonus
{
	public int minesToAdd = 10;
	
	public override void execute ()
	{
		ship.playBonusRing();
		ship.ShipFight.mines.Ammo += minesToAdd;
		if(ship is PlayerShip)
		{
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
			showIcon(((PlayerShip)ship).Hud);
			((PlayerShip)ship).Hud.ScaleMines();
		}
	}
}
