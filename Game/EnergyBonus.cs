/*
 * Refills a ship's energy by its maxHealth on pickup; a player ship also hears the pickup voice
 * and sees the HUD icon.
 */
using UnityEngine;

public class EnergyBonus : ABonus
{
	public override void execute ()
	{
		ship.playBonusRing();
		ship.ShipEnergy.addEnergy (ship.ShipEnergy.maxHealth);
		if(ship is PlayerShip)
		{
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
			showIcon(((PlayerShip)ship).Hud);
		}
	}
}
