/// <summary>
/// Elimination race: the last ship drops out each lap. Stars and league points as in a
/// destruction race.
/// </summary>
[System.Serializable]
public class EliminationRaceTrackComponent : DestructionRaceTrackComponent
{
	protected override string Kind
	{
		get { return "eliminationRace"; }
	}

	protected override ARace NewRace()
	{
		return new EliminationRace(laps, new DifficultLevel());
	}
}
