/*
 * Tutorial action that overwrites the player's last lap-time entry with the current level time, or
 * adds one when the list is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class ResetLapTime : TutorialAction
{
    public ResetLapTime()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            if (playerShip.Stats.LapTime.Count == 0)
            {
                playerShip.Stats.LapTime.Add(Time.timeSinceLevelLoad);
            }
            else
            {
                // For example, entries [12.5, 40.1] at level time 55 become [12.5, 55].
                playerShip.Stats.LapTime[playerShip.Stats.LapTime.Count - 1] = Time.timeSinceLevelLoad;
            }
        }
    }
}
