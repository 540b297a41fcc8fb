/*
 * Adds shieldsToAdd shields to the taking ship's energy; a player ship also hears the pickup voice
 * and sees its HUD shields icon scaled.
 */
using UnityEngine;

public class ShieldBonus : ABonus
{
	public int shieldsToAdd = 2;
	
	public override void execute ()
	{
		ship.playBonusRing();
		ship.ShipEnergy.Shields += shieldsToAdd;
		if(ship is PlayerShip)
		{
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
			showIcon(((PlayerShip)ship).Hud); 
			((PlayerShip)ship).Hud.ScaleShields();
		}
	}
}
