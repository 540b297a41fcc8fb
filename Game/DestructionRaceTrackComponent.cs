using UnityEngine;

/// <summary>
/// Destruction race: ships are placed by the enemies they destroyed. Stars come from the
/// place and are saved under AdditionalName.
/// </summary>
[System.Serializable]
public class DestructionRaceTrackComponent : ATrackComponent
{
	public int laps = 3;

	/// <summary>
	/// The kind of race, which the stars' key and the texts' keys start with.
	/// </summary>
	protected virtual string Kind
	{
		get { return "destructionRace"; }
	}

	protected virtual ARace NewRace()
	{
		return new DestructionRace { LapPerRace = laps };
	}

	public override void init(string additionalName)
	{
		AdditionalName = string.Format("{0}{1}{2}Stars", GameManager.Instance.tracks[trackIndex].name, additionalName, Kind);
		raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);

		raceRules = NewRace();
	}

	public override string Name()
	{
		return Kind;
	}

	public override string description()
	{
		return Kind + "Description";
	}

	public override string watermarkDescription()
	{
		return Kind + "WatermarkDescription";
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
