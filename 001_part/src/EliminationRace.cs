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
}
