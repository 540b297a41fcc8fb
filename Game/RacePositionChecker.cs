using System.Linq;

/// <summary>
/// Works out the places of the ships. The race place puts the ships that finished first, in the
/// order of their times, then the others by how far they have come; the physical place is the
/// order on the track alone.
/// </summary>
public class RacePositionChecker
{
	public virtual void checkPlace(Ship[] ships)
	{
		var ordered = ships.Where(s => s != null)
			.OrderByDescending(s => s.Stats.IsRaceCompleted)
			.ThenBy(s => s.Stats.IsRaceCompleted ? s.Stats.TotalTime : 0f)
			.ThenByDescending(s => s.Stats.IsRaceCompleted ? 0f : s.Stats.Progress)
			.ThenBy(s => s.Stats.Place)
			.ToArray();
		for (int i = 0; i < ordered.Length; i++)
		{
			ordered[i].Stats.Place = i + 1;
		}
	}

	/// <summary>
	/// Ties keep their last physical order, so ships standing on the grid don't swap places.
	/// </summary>
	public void checkPhysicalPlaceIndependently(Ship[] ships)
	{
		var ordered = ships.Where(s => s != null)
			.OrderByDescending(s => s.Stats.Progress)
			.ThenBy(s => s.Stats.PhysicalPlace)
			.ToArray();
		for (int i = 0; i < ordered.Length; i++)
		{
			ordered[i].Stats.PhysicalPlace = i + 1;
		}
	}
}
