using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The elimination race: computer enemies fill the grid as in VersusRace, and at the end of each
/// lap but the last, the last ship still racing to cross the line drops out. The player dropping
/// out ends the race.
/// </summary>
[Serializable]
public class EliminationRace : VersusRace
{
	private List<Ship> eliminated = new List<Ship>();

	public EliminationRace(int laps, DifficultLevel difficultLevel)
		: base(laps, difficultLevel, null)
	{
	}

	public override void init(ShipStartPosition shipsRoot)
	{
		eliminated.Clear();
		base.init(shipsRoot);
		PositionChecker = new EliminationPositionChecker(eliminated);
	}

	/// <summary>
	/// With 4 ships and 3 laps, one drops out at the end of lap 1 and one at the end of lap 2, and
	/// the last two race the final lap. The last racer left is never dropped.
	/// </summary>
	public override void lapChanged(int lap, Ship ship)
	{
		base.lapChanged(lap, ship);
		if (lap < 2 || lap > lapPerRace || eliminated.Contains(ship))
			return;

		var racing = ships.Where(s => !eliminated.Contains(s)).ToList();
		if (racing.Count > 1 && racing.All(s => s.Stats.Lap >= lap))
		{
			eliminated.Add(ship);
			ship.stop();
			if (ship == player)
				endRace();
		}
	}

	/// <summary>
	/// The ships still racing take the first places as in any race; behind them come the ships
	/// that dropped out, the last one out first. So a player dropping out first of five is fifth,
	/// though the race ends for them there.
	/// </summary>
	private class EliminationPositionChecker : RacePositionChecker
	{
		private readonly List<Ship> eliminated;

		public EliminationPositionChecker(List<Ship> eliminated)
		{
			this.eliminated = eliminated;
		}

		public override void checkPlace(Ship[] ships)
		{
			base.checkPlace(ships.Where(s => !eliminated.Contains(s)).ToArray());
			int place = ships.Count(s => s != null && !eliminated.Contains(s));
			for (int i = eliminated.Count - 1; i >= 0; i--)
				eliminated[i].Stats.Place = ++place;
		}
	}
}
