/*
 * Tracks whether a ship is destroyed, where it should come back and when. destroy records the
 * position and marks the ship destroyed; a countdown then ends in respawn, which clears the flag
 * and raises RespawnEvent. chinaRespawn drives a per-frame countdown through a spawned
 * ExternalCoroutineHandler, while respawning is a coroutine, and respawnCounting keeps either from
 * starting while one runs. quickRespawn skips the wait by spending a stored quick respawn.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[Serializable]
public class RespawnHolder
{
    public delegate void WaitingForRespawn(int secondsLeft);
    public WaitingForRespawn WaitingForRespawnEvent;

    private int quickRespawns;

    public delegate void QuickRespawnAmountHandler(int amount);
    public QuickRespawnAmountHandler QuickRespawnAmountEvent;

    public delegate void RespawnHandler();
    public RespawnHandler RespawnEvent;
    public float respawnTime = 1f;
    /// <summary>
    /// While false, destroy keeps the previously recorded position; respawn sets it back to true.
    /// </summary>
    private bool canChangeRespawnPosition = true;

    protected Vector3 respawnPosition;

    private bool isDestroyed;

    private ExternalCoroutineHandler updateHandler;

    private bool respawnCounting;

    private float updateRespawnStart;
    private int updateIntCounter;

    public void chinaRespawn()
    {
        // The start time is reset before the guard, so calling again during a countdown restarts
        // its clock without adding another handler.
        updateRespawnStart = Time.realtimeSinceStartup;
        if (respawnCounting)
        {
            return;
        }
        respawnCounting = true;

        updateHandler = UnityEngine.Object.Instantiate(HelperObjectmanager.Instance.externalCoroutinePrefab) as ExternalCoroutineHandler;
        // Starts above any first count so the first update raises WaitingForRespawnEvent if it has
        // subscribers; e.g. respawnTime 1 gives 2, and the first computed count is 1.
        updateIntCounter = Mathf.CeilToInt(respawnTime + 1);

        if (GameManager.Instance.CurrentModel.RaceRules is TutorialRace)
        {
            updateHandler.OnUpdate += updateTutorialRespawning;
        }
        else
        {
            // This handler is added on every new countdown and removes itself at the respawn that
            // ends it.
            RespawnHandler stopCounting = null;
            stopCounting = () =>
            {
                RespawnEvent -= stopCounting;
                respawnCounting = false;
                // A respawn from anywhere, such as a quick respawn, thereby stops the countdown
                // and destroys the helper object.
                if (null != updateHandler)
                {
                    updateHandler.OnUpdate -= updateRespawning;
                    UnityEngine.Object.Destroy(updateHandler.gameObject);
                }
            };
            RespawnEvent += stopCounting;
            updateHandler.OnUpdate += updateRespawning;
        }

    }

    private void updateTutorialRespawning()
    {
        // Tutorial races wait one real-time second regardless of respawnTime, then respawn only if
        // the ship is still destroyed.
        if ((Time.realtimeSinceStartup - updateRespawnStart) < 1)
        {
            return;
        }
        if (IsDestroyed)
        {
            respawn();
        }
        respawnCounting = false;
        updateHandler.OnUpdate -= updateTutorialRespawning;
        UnityEngine.Object.Destroy(updateHandler.gameObject);
    }

    private void updateRespawning()
    {

        int newCount = 0;
        // With the China deploy type the count is fixed at Int32.MaxValue and the method returns
        // before the timer check, so this countdown never respawns on its own; only a RespawnEvent
        // ends it.
        if (GameManager.Instance.GameDeployType == GameType.China)
        {
            newCount = Int32.MaxValue;
        }
        else
        {
            // Real time is used, so the count runs even when Time.timeScale is slowed; e.g.
            // respawnTime 3 and 1.2 seconds elapsed give ceil(1.8) = 2.
            newCount = Mathf.CeilToInt(respawnTime - (Time.realtimeSinceStartup - updateRespawnStart));
        }

        if (updateIntCounter != newCount && WaitingForRespawnEvent != null)
        {
            WaitingForRespawnEvent(newCount);
        }

        updateIntCounter = newCount;

        if (GameManager.Instance.GameDeployType == GameType.China)
        {
            return;
        }
        if ((Time.realtimeSinceStartup - updateRespawnStart) < respawnTime)
        {
            return;
        }

        updateHandler.OnUpdate -= updateRespawning;
        UnityEngine.Object.Destroy(updateHandler.gameObject);
        if (IsDestroyed)
        {
            // A time scale below 0.2 is restored to normal before the ship comes back.
            if (Time.timeScale < .2)
                Time.timeScale = 1f;
            respawn();
        }
        respawnCounting = false;
    }

    public IEnumerator respawning()
    {
        if (respawnCounting)
        {
            yield break;
        }
        respawnCounting = true;
        if ((GameManager.Instance.GameDeployType == GameType.China))
        {
            if (GameManager.Instance.CurrentModel is ChinaSpeedMatchModel ||
                !GameManager.Instance.multiplayer.IsActive)
            {
                // Counts down in whole seconds on scaled time: respawnTime 3 raises 3, 2, 1 one
                // second apart, then waits respawnTime minus that ceiling.
                var secondsLeft = Mathf.CeilToInt(respawnTime);
                do
                {
                    if (WaitingForRespawnEvent != null)
                    {
                        WaitingForRespawnEvent(secondsLeft);
                    }
                    secondsLeft--;
                    yield return new WaitForSeconds(1f);

                } while (secondsLeft > 0);
                yield return new WaitForSeconds(respawnTime - Mathf.CeilToInt(respawnTime));
            }
            else
            {
                yield return new WaitForSeconds(1f);    
            }
        }
        else
        {
            yield return new WaitForSeconds(1f);
        }
        if (IsDestroyed)
        {
            respawn();
        }
        respawnCounting = false;
        yield break;
    }

    public int QuickRespawns
    {
        get
        {
            return quickRespawns;
        }
        set
        {
            quickRespawns = value;
            if (QuickRespawnAmountEvent != null)
            {
                QuickRespawnAmountEvent(quickRespawns);
            }
        }
    }

    public void quickRespawn()
    {
        // Does nothing with no quick respawns left; the decrement goes through QuickRespawns so
        // QuickRespawnAmountEvent sees the new count.
        if (QuickRespawns > 0)
        {
            QuickRespawns--;
            respawn();
        }
    }

    public void respawn()
    {
        canChangeRespawnPosition = true;
        isDestroyed = false;
        if (RespawnEvent != null)
        {
            RespawnEvent();
        }
    }

    public void changeRespawnPosition(bool canChange)
    {
        canChangeRespawnPosition = canChange;
    }

    public Vector3 RespawnPosition
    {
        get { return respawnPosition; }
        set { respawnPosition = value; }
    }

    public bool IsDestroyed
    {
        get { return isDestroyed; }
    }

    public void destroy(Vector3 pos)
    {
        if (canChangeRespawnPosition)
            respawnPosition = pos;
        // Nothing here starts a countdown; that is left to chinaRespawn or respawning.
        isDestroyed = true;
    }
}
