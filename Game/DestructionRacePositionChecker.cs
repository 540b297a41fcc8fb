using System.Linq;

/// <summary>
/// In a destruction race the place goes by destroyed enemies: the most frags first, and among
/// equal frags the one further on the track.
/// </summary>
public class DestructionRacePositionChecker : RacePositionChecker
{
	public override void checkPlace(Ship[] ships)
	{
		var ordered = ships.Where(s => s != null)
			.OrderByDescending(s => s.Stats.Frag)
			.ThenByDescending(s => s.Stats.Progress)
			.ThenBy(s => s.Stats.Place)
			.ToArray();
		for (int i = 0; i < ordered.Length; i++)
		{
			ordered[i].Stats.Place = i + 1;
		}
	}
}
