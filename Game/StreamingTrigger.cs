/*
 * Box trigger that, when the player ship enters, shows some streaming containers, hides others and
 * spawns configured bonuses from the pool. Bonuses can also spawn at Start when forceBonusSpawn is
 * set, or on request through RespawnBonus.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider))]
public class StreamingTrigger : MonoBehaviour {
	public StreamingContainer[] containersToShow;
	public StreamingContainer[] containersToHide;
    public BonusSpawner[] bonusesSpawner;
    public bool forceBonusSpawn;
    /// <summary>
    /// Pairs a pool bonus name with the transform whose position and rotation the spawned bonus
    /// takes.
    /// </summary>
    [System.Serializable]
    public class BonusSpawner
    {
        public string bonusName;
        public Transform position;
    }

    void Start()
    {
        collider.isTrigger = true;
        if (forceBonusSpawn)
        {
            StartCoroutine(bonusSpawn());
        }
    }

	void OnTriggerEnter(Collider col)
	{
        // Only the player ship causes a reaction, and each entry spawns the bonus list again.
        if (col.GetComponent<PlayerShip>() != null)
		{
			foreach (StreamingContainer sc in containersToShow)
			{
				sc.show(sc.flareSpeedChandge);
			}
			
			foreach (StreamingContainer sc in containersToHide)
			{
				sc.hide(sc.flareSpeedChandge);
			}
            StartCoroutine(bonusSpawn());
        }
	}

    IEnumerator bonusSpawn()
    {
        foreach (BonusSpawner bs in bonusesSpawner)
        {
            ABonus b = PoolManager.Instance.spawnBonus(bs.bonusName);
            // A name for which the pool returns null is skipped without waiting a frame.
            if (b != null)
            {
                b.hide();
                b.transform.position = bs.position.position;
                b.transform.rotation = bs.position.rotation;
                b.show();
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public void RespawnBonus()
    {
        StartCoroutine(bonusSpawn());
    }		
	
}
