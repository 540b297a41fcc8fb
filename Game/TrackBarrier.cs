/*
 * A barrier that wrecks any ship hitting it. It sets the ship's respawn position and rotation to
 * respawnPoint, zeroes its HP and destroys its model. It is never shown while multiplayer is
 * active. Hiding it plays dissapearEffect from the pool when one is available.
 */
using UnityEngine;

public class TrackBarrier : ABonus
{
	public Transform respawnPoint;
    public string dissapearEffect = "explosion";

    public override void show()
    {
        if (!GameManager.Instance.multiplayer.IsActive)
        {
            base.show();
        }
    }

    public override void hide()
    {
        var effect = PoolManager.Instance.spawnEffect(dissapearEffect);
        if (effect != null)
        {
            effect.transform.position = this.transform.position;
            effect.transform.rotation = this.transform.rotation;
            effect.play();
        }
        base.hide();
    }

	public override void execute ()
	{
        hiddenable = false;
		ship.ShipEnergy.respawns.changeRespawnPosition(false);
		ship.ShipEnergy.respawns.RespawnPosition = respawnPoint.position;
        // The ship's rotation is set here directly, while only the position goes through
        // RespawnPosition.
        ship.transform.rotation = respawnPoint.rotation;
		ship.ShipEnergy.HP = 0;
		ship.ShipEnergy.destroyModel();
	}
}
