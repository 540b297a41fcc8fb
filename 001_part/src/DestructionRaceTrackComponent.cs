using UnityEngine;

/// <summary>
/// Destruction race: ships are placed by the enemies they destroyed. Stars come from the
/// place and are saved under AdditionalName.
/// </summary>
[System.Serializable]
public class DestructionRaceTrackComponent : ATrackComponent
{
	public int laps = 3;

	public DestructionRaceTrackComponent()
	{
	}

	public override void init(string additionalName)
	{
		AdditionalName = string.Format("{0}{1}destructionRaceStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
		raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);

		raceRules = new DestructionRace();
		raceRules.LapPerRace = laps;
	}

	public override string Name()
	{
		return "destructionRace";
	}

	public override string description()
	{
		return "destructionRaceDescription";
	}

	public override string watermarkDescription()
	{
		return "destructionRaceWatermarkDescription";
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
