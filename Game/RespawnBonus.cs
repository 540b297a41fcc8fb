/*
 * A respawn cube that keeps a container of meshes and child bonuses hidden until a player ship
 * takes it. It then shows them, spawns pooled bonuses at each bonusesSpawner point and plays
 * respawnBonus effects at the EffectSpawners. Hiding the cube hides the container and spawns the
 * pooled bonuses again. Start must run before showContainer, because Start fills objects.
 */
using UnityEngine;
using System.Linq;

public class RespawnBonus:ABonus
{
	public GameObject container;
	private MeshRenderer[] objects;
	
	public Transform[] EffectSpawners; // spawners for spawner effect
	public StreamingTrigger.BonusSpawner[] bonusesSpawner;

	void Start()
	{
		objects = container.GetComponentsInChildren<MeshRenderer>();
		showContainer(false);
		// The sound comes from the pool in Start and replaces any audioS assigned earlier.
		audioS = PoolManager.Instance.getSound("respawn_bonus", true, 0);
	}

	public override void execute()
	{
        // The sound plays for any ship, but the container, spawns and effects appear only for a
        // player ship.
        RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.smallPointBonusVol, false);
        hiddenable = false;
        if (ship is PlayerShip)
		{
			showContainer(true);
			bonusSpawn();

            // play effect
            foreach (Transform spawnPoint in EffectSpawners.Where(s => s != null))
            {
                var effect = PoolManager.Instance.spawnEffect("respawnBonus");
                if (effect != null && effect.gameObject != null)
                {
                    effect.transform.position = spawnPoint.transform.position;
                    effect.transform.rotation = spawnPoint.transform.rotation;
                    effect.transform.localScale = spawnPoint.transform.lossyScale ;
                    effect.play();
                }
            }
		}
	}
	
	public override void hide ()
    {
        showContainer(false);
		base.hide ();
		bonusSpawn();
	}

	/// <summary>
	/// Showing the cube leaves its container hidden until the cube is taken.
	/// </summary>
	public override void show ()
	{
		base.show ();
		showContainer (false);
	}

    /// <summary>
    /// Shows or hides all bonuses located with this respawn cube.
    /// </summary>
	public void showContainer(bool show)
    {
		container.SetActive (show);
        // Each mesh object is toggled along with the container. Then every ABonus under it,
        // inactive ones included, gets its own show or hide call.
        foreach (var o in objects.Where(o => o != null))
        {
			o.gameObject.SetActive (show);
		}
        foreach (var bonus in container.GetComponentsInChildren<ABonus>(true))
        {
            Debug.Log(bonus.name);
            if (show) bonus.show();
            else bonus.hide();
		}
	}

	/// <summary>
	/// Spawns one pooled bonus per spawner entry, by bonusName. A null result is skipped.
	/// </summary>
	private void bonusSpawn()
    {
        foreach(var spawner in bonusesSpawner)
        {
            ABonus spawnedBonus = PoolManager.Instance.spawnBonus(spawner.bonusName);
            if (spawnedBonus != null)
            {
                spawnedBonus.transform.position = spawner.position.position;
                spawnedBonus.transform.rotation = spawner.position.rotation;
                spawnedBonus.show();
            }
        }
	}
}
