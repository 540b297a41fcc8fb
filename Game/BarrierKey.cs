using UnityEngine;

/// <summary>
/// A key on the track: the ship that takes it opens its barriers.
/// </summary>
public class BarrierKey : ABonus
{
	public TrackBarrier[] barriers;

	public override void execute ()
	{
		ship.playBonusRing();
		foreach (TrackBarrier barrier in barriers)
		{
			barrier.hide();
		}
		if(ship is PlayerShip)
		{
			RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
		}
	}
}
