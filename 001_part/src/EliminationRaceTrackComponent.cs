using UnityEngine;

/// <summary>
/// Elimination race: the last ship drops out each lap. Stars come from the
/// place and are saved under AdditionalName.
/// </summary>
[System.Serializable]
public class EliminationRaceTrackComponent : ATrackComponent
{
	public int laps = 3;

	public EliminationRaceTrackComponent()
	{
	}

	public override void init(string additionalName)
	{
		AdditionalName = string.Format("{0}{1}eliminationRaceStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
		raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);

		raceRules = new EliminationRace(laps, new DifficultLevel());
	}

	public override string Name()
	{
		return "eliminationRace";
	}

	public override string description()
	{
		return "eliminationRaceDescription";
	}

	public override string watermarkDescription()
	{
		return "eliminationRaceWatermarkDescription";
	}

	public override void checkScore()
	{
		if (RaceRules.Player.Stats.Place == 1)
		{
			GameManager.Instance.singlePlayer.PlayerWonTrack(trackIndex);
		}
		base.checkScore();
	}

	public override void updateLeague(CupLeague league)
	{
		AddLeaguePoints(league, RaceRules.Player.Stats.Place);
	}

	/// <summary>
	/// On a walkover the player is put last.
	/// </summary>
	public override void walkover(CupLeague league)
	{
		AddLeaguePoints(league, league.Scoreboard.Count);
	}
}
