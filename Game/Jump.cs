/*
 * Marks the start or end of a jump. A start trigger passes true to jump, calls
 * changeRespawnPosition(false) and sets RespawnPosition to respawnPoint. An end trigger passes
 * false and calls changeRespawnPosition(true). With speedUp set, JumpNitro or JumpNitroEnd is
 * called as well.
 */
using UnityEngine;

public class Jump : ABonus
{
	public Transform respawnPoint;
	public bool jumpStart = true;
	public bool speedUp = false;
	
	public override void execute ()
	{
		hiddenable = false;
		if(jumpStart)
		{
			ship.ShipMovement.jump(jumpStart);
			ship.ShipEnergy.respawns.changeRespawnPosition(false);
			ship.ShipEnergy.respawns.RespawnPosition = respawnPoint.position;
			if(speedUp) ship.ShipMovement.mode.JumpNitro();
		}
		else
		{
			ship.ShipMovement.jump(jumpStart);
			ship.ShipEnergy.respawns.changeRespawnPosition(true);
			if(speedUp) ship.ShipMovement.mode.JumpNitroEnd();
		}
	}
}
