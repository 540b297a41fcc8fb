/*
 * Becomes true once the player's ship passes the checkpoint whose index equals CheckpointIndex.
 * InitializeCondition clears the flag and subscribes to the checkpoints present then, the handler
 * sets the flag, IsConditionFulfill reports it, and FinalizeCondition unsubscribes, so Initialize
 * must run first.
 */
using UnityEngine;
using System;

[Serializable]
public class CheckpointReached : TutorialCondition
{
    [System.NonSerialized]
    private RaceCheckpoint[] _checkpoints;
    [System.NonSerialized]
    private bool _checkpointReached;

    /// <summary>
    /// Compared with each checkpoint's index, so a value no checkpoint has never fulfills the
    /// condition.
    /// </summary>
    public int CheckpointIndex;

    public CheckpointReached()
    {
    }

    /// <summary>
    /// Watches every checkpoint found now; only the one whose index matches CheckpointIndex counts.
    /// </summary>
    public override void InitializeCondition()
    {
        _checkpointReached = false;
        _checkpoints = (RaceCheckpoint[])UnityEngine.Object.FindObjectsOfType(typeof(RaceCheckpoint));
        foreach (RaceCheckpoint checkpoint in _checkpoints)
        {
            checkpoint.BonusTakenEvent += HandleBonusTakenEvent;
        }
    }

    private void HandleBonusTakenEvent(object sender, BonusTakenEventArgs e)
    {
        // The cast assumes the sender is always a RaceCheckpoint.
        if ((e.Ship is PlayerShip) && ((RaceCheckpoint)sender).index == CheckpointIndex)
        {
            // Stays true until the next InitializeCondition.
            _checkpointReached = true;
        }
    }

    public override void FinalizeCondition()
    {
        foreach (RaceCheckpoint checkpoint in _checkpoints)
        {
            checkpoint.BonusTakenEvent -= HandleBonusTakenEvent;
        }
    }

    public override bool IsConditionFulfill()
    {
        return _checkpointReached;
    }
}
