using UnityEngine;

/// <summary>
/// Single race against the AI: stars by place, and the best place with its time and ship, and the
/// number of wins, saved under AdditionalName.
/// </summary>
[System.Serializable]
public class SingleRaceTrackComponent : ATrackComponent
{
	public int laps = 3;

	private int _bestPlace;
	private float _bestTotalTime;
	private int _shipUsed;
	private int _totalWinnings;

	public SingleRaceTrackComponent()
	{
	}

	public override void init(string additionalName)
	{
		AdditionalName = string.Format("{0}{1}singleRaceStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
		raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);

		_bestPlace = PreferencesWrapper.loadIntPropery(AdditionalName + "BestPlace");
		_bestTotalTime = PreferencesWrapper.loadFloatPropery(AdditionalName + "BestTotalTime");
		// -1 means no race was finished on this track yet.
		_shipUsed = PreferencesWrapper.loadIntPropery(AdditionalName + "ShipUsed", -1);
		_totalWinnings = PreferencesWrapper.loadIntPropery(AdditionalName + "TotalWinnings");

		raceRules = new VersusRace(laps, new DifficultLevel(), null);
	}

	public int BestPlace
	{
		get { return _bestPlace; }
		protected set { _bestPlace = value; PreferencesWrapper.savePropery(AdditionalName + "BestPlace", value); }
	}

	public float BestTotalTime
	{
		get { return _bestTotalTime; }
		protected set { _bestTotalTime = value; PreferencesWrapper.savePropery(AdditionalName + "BestTotalTime", value); }
	}

	/// <summary>
	/// The index of the ship that drove the best result, -1 before the first result.
	/// </summary>
	public int ShipUsed
	{
		get { return _shipUsed; }
		protected set { _shipUsed = value; PreferencesWrapper.savePropery(AdditionalName + "ShipUsed", value); }
	}

	/// <summary>
	/// How many times the player won on this track.
	/// </summary>
	public int TotalWinnings
	{
		get { return _totalWinnings; }
		protected set { _totalWinnings = value; PreferencesWrapper.savePropery(AdditionalName + "TotalWinnings", value); }
	}

	public override string Name()
	{
		return "singleRace";
	}

	public override string description()
	{
		return "singleRaceDescription";
	}

	public override string watermarkDescription()
	{
		return "singleRaceWatermarkDescription";
	}

	/// <summary>
	/// A better place, or the same place in less time, becomes the best result. Stored stars are
	/// never lowered.
	/// </summary>
	public override void checkScore()
	{
		int place = RaceRules.Player.Stats.Place;
		float time = RaceRules.Player.Stats.TotalTime;

		if (ShipUsed < 0 || place < BestPlace || (place == BestPlace && time < BestTotalTime))
		{
			BestPlace = place;
			BestTotalTime = time;
			ShipUsed = GameManager.Instance.dummy.player.Current.shipIndex;
		}

		if (place == 1)
		{
			// Counted before the stars are raised, so only a first win on any race type counts.
			GameManager.Instance.singlePlayer.PlayerWonTrack(trackIndex);
			TotalWinnings++;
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
