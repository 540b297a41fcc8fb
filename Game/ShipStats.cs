using System;
using System.Collections.Generic;

/// <summary>
/// A ship's race record behind Ship.Stats: lap and checkpoint, lap start times, total time, the
/// two places (Place in the race, PhysicalPlace on the track) and frags.
/// </summary>
public class ShipStats
{
	public delegate void LapChangeHandler(int lap, Ship ship);
	public LapChangeHandler LapChangeEvent;

	/// <summary>
	/// The level time at which each lap began: the race start first, then every finish crossing.
	/// </summary>
	public List<float> LapTime = new List<float>();

	public int Place;
	public int PhysicalPlace;
	public int Frag;
	public float TotalTime;
	public bool IsRaceCompleted;
	public bool IsOffroad;
	public bool WasPlayerDisconnected;

	private Ship ship;
	private int lap;
	private RaceCheckpoint lastCheckpoint;

	public ShipStats(Ship ship)
	{
		this.ship = ship;
	}

	public int Lap
	{
		get { return lap; }
	}

	/// <summary>
	/// Checkpoints count in ring order. Crossing the finish (the lowest index of the ring) starts
	/// the next lap when the ship comes from the checkpoint before it, or when it crosses the line
	/// for the first time at the start; driving back over the line counts nothing.
	/// </summary>
	public RaceCheckpoint LastCheckpoint
	{
		get { return lastCheckpoint; }
		set
		{
			RaceCheckpoint previous = lastCheckpoint;
			lastCheckpoint = value;
			if (value != null && value.isOffroad && ship.isPlayer)
				GameManager.Instance.AchievementManager.AlternativeRoads.Unlocked = true;
			if (value == null || !IsFinish(value))
				return;
			if (previous == null || previous.index == value.PrevCheckpoint.index)
			{
				LapTime.Add(UnityEngine.Time.timeSinceLevelLoad);
				setLap(lap + 1);
			}
		}
	}

	/// <summary>
	/// A recorded run sets the lap as it was (GhostShip), with the lap event when it changes.
	/// </summary>
	public void ForceLap(int newLap)
	{
		if (newLap != lap)
			setLap(newLap);
	}

	public void ForceCheckpoint(RaceCheckpoint checkpoint)
	{
		lastCheckpoint = checkpoint;
		IsOffroad = checkpoint.isOffroad;
	}

	/// <summary>
	/// How far the ship has come: laps, then the checkpoints of this lap, then the way made towards
	/// the next checkpoint.
	/// </summary>
	public float Progress
	{
		get
		{
			if (lastCheckpoint == null)
				return lap * 100000f - 1f;
			RaceCheckpoint next = lastCheckpoint.NextCheckpoint;
			float made = lastCheckpoint.DistanceToNextCheckpoint - UnityEngine.Vector3.Distance(ship.transform.position, next.transform.position);
			return lap * 100000f + lastCheckpoint.index * 1000f + UnityEngine.Mathf.Clamp(made, 0f, 999f);
		}
	}

	/// <summary>
	/// Minutes, seconds and hundredths, so 83.456 shows as "01:23:45".
	/// </summary>
	public string FormatTime(float timeInSeconds)
	{
		if (timeInSeconds <= 0 || Single.IsNaN(timeInSeconds) || Single.IsInfinity(timeInSeconds))
			return "--:--:--";
		var ts = TimeSpan.FromSeconds(timeInSeconds);
		return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)ts.TotalMinutes, ts.Seconds, ts.Milliseconds / 10);
	}

	private static bool IsFinish(RaceCheckpoint checkpoint)
	{
		return checkpoint.PrevCheckpoint.index >= checkpoint.index;
	}

	private void setLap(int newLap)
	{
		lap = newLap;
		if (LapChangeEvent != null)
			LapChangeEvent(lap, ship);
	}
}
