/*
 * Each checkpoint records itself as a ship's last checkpoint when passed. It links to its
 * neighbours by index among checkpoints that share its isOffroad flag. Neighbours and distances
 * are found on first use by scanning the scene, then cached. Past the highest index, the next
 * checkpoint wraps to the lowest, and before the lowest, the previous wraps to the highest, so the
 * track forms a loop.
 */
using System.Linq;
using System;
using UnityEngine;
public class RaceCheckpoint:ABonus
{
	
	public int index;
	public bool isOffroad = false;

	private RaceCheckpoint _nextCheckpoint;
	private RaceCheckpoint _prevCheckpoint;
	private float _distanceToPreviousCheckpoint;
	private float _distanceToNextCheckpoint;

	public override void execute ()
	{
		hiddenable = false;
		ship.Stats.IsOffroad = isOffroad;
		ship.Stats.LastCheckpoint = this;

	}

	/// <summary>
	/// Looks for index + 1; with indices 0 to 5, checkpoint 5 finds no 6 and gets checkpoint 0.
	/// </summary>
	public RaceCheckpoint NextCheckpoint 
	{
		get 
		{
			if (_nextCheckpoint == null) 
			{
				// The filtered list always contains this checkpoint, so the ElementAt(0) fallback
				// below always has an element.
				var checkpoints = (from RaceCheckpoint ch in FindObjectsOfType (typeof(RaceCheckpoint))
				                   where ch.isOffroad == this.isOffroad
				                   select ch).ToList ();
				var nextCheckpoint = (from RaceCheckpoint ch in checkpoints
				                      where ch.index == index + 1
				                      select ch).FirstOrDefault ();

				if (nextCheckpoint == null) 
				{
					nextCheckpoint = (from RaceCheckpoint ch in checkpoints
				                      orderby ch.index ascending
					                  select ch).ElementAt (0); // this is finish
				}
				_nextCheckpoint = nextCheckpoint;
			}
			return _nextCheckpoint;
		}
	}

	/// <summary>
	/// Mirror of NextCheckpoint; with indices 0 to 5, checkpoint 0 gets checkpoint 5.
	/// </summary>
	public RaceCheckpoint PrevCheckpoint 
	{
		get 
		{
			if (_prevCheckpoint == null) 
			{
				var checkpoints = (from RaceCheckpoint ch in FindObjectsOfType (typeof(RaceCheckpoint))
				                   where ch.isOffroad == this.isOffroad
				                   select ch).ToList ();

				var prevCheckpoint = (from RaceCheckpoint ch in checkpoints
				                      where ch.index == index - 1
				                      select ch).FirstOrDefault ();
				if (prevCheckpoint == null) 
				{
					prevCheckpoint = (from RaceCheckpoint ch in checkpoints
				                      orderby ch.index descending
					                  select ch).ElementAt (0);
				}
				_prevCheckpoint = prevCheckpoint;
			}
			return _prevCheckpoint;
		}
	}
	
	public float DistanceToPreviousCheckpoint
	{
		get
		{
			// A stored distance under 0.01 counts as not yet computed, so checkpoints at the same
			// spot are measured again on every read.
			if(Math.Abs(_distanceToPreviousCheckpoint) < 0.01f)
			{
				var prevCheckpoint = this.PrevCheckpoint;
				_distanceToPreviousCheckpoint = Vector3.Distance(this.transform.position, prevCheckpoint.transform.position);
			}
			return _distanceToPreviousCheckpoint;
		}
	}
	
	public float DistanceToNextCheckpoint
	{
		get
		{
			if(Math.Abs(_distanceToNextCheckpoint) < 0.01f)
			{
				var nextCheckpoint = this.NextCheckpoint;
				_distanceToNextCheckpoint = Vector3.Distance(this.transform.position, nextCheckpoint.transform.position);
			}
			return _distanceToNextCheckpoint;
		}
	}
}
