using System;
using UnityEngine;

/// <summary>
/// A time trial: the player alone against the clock over a number of laps, with the best lap kept.
/// </summary>
[Serializable]
public class TimeRace : ARace
{
	private float bestLapTime;

	public TimeRace(int laps)
	{
		lapPerRace = laps;
		difficultLevel = new DifficultLevel();
	}

	/// <summary>
	/// The fastest lap of this race; 0 until a lap is done.
	/// </summary>
	public float BestLapTime
	{
		get { return bestLapTime; }
	}

	public override void init(ShipStartPosition shipsRoot)
	{
		beginInit(shipsRoot, new RacePositionChecker());
		bestLapTime = 0f;
		shipsRoot.setElementToFirstFreePosition(player);
		endInit(s => { });
	}

	public override void start()
	{
		foreach (Ship s in ships)
			s.start();
	}

	/// <summary>
	/// Lap 1 begins at the first crossing of the line; from lap 2 on every crossing ends a lap,
	/// whose time is the gap between the last two lap starts.
	/// </summary>
	public override void lapChanged(int lap, Ship ship)
	{
		if (ship != player)
			return;
		if (lap > 1)
		{
			var times = ship.Stats.LapTime;
			float lapTime = times[times.Count - 1] - times[times.Count - 2];
			if (bestLapTime == 0f || lapTime < bestLapTime)
			{
				bestLapTime = lapTime;
				player.Hud.ShowBestTime();
			}
		}
		playerLapChanged(lap);
	}

	public override void endRace()
	{
		finishRace(Race.ForceCheckPlace);
		GameManager.Instance.CurrentModel.checkScore();
		player.Hud.ShowSingleRaceSummary(GameManager.Instance.loadMenu);
	}

	public override string[] getQuickShopFilters()
	{
		return NO_WEAPON_QUICKSHOP_ITEMS;
	}
}
