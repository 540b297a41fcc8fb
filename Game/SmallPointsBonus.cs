/*
 * Every ship that takes it plays the ring, but only a player ship gains smallPoints, hears the
 * sound and sees the HUD icon.
 */
using UnityEngine;

public class SmallPointsBonus : ABonus
{
	public int smallPoints = 1;
	
	
	public override void execute ()
	{
		ship.playBonusRing();
		if(ship is PlayerShip)
		{
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.smallPointBonusVol, false);
			((PlayerShip)ship).addSmallPoints(smallPoints);
			showIcon(((PlayerShip)ship).Hud); 
		}
	}
}
