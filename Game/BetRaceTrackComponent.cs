using UnityEngine;

/// <summary>
/// Bet race against named AI racers: stars by place, saved under AdditionalName. Not part of any cup.
/// </summary>
[System.Serializable]
public class BetRaceTrackComponent : ATrackComponent
{
	public BetRaceTrackComponent()
	{
	}

	public override void init(string additionalName)
	{
		AdditionalName = string.Format("{0}{1}betRaceStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
		raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);

		// The enemies' start nitros are the bet mode's.
		EnemyStartNitroSettings = GameManager.Instance.multiplayer.betMode.Speedups;
		raceRules = new VersusRace(3, new DifficultLevel(), null);
	}

	public override string Name()
	{
		return "betRace";
	}

	public override string description()
	{
		return "betRaceDescription";
	}

	public override string watermarkDescription()
	{
		return "betRaceWatermarkDescription";
	}
}
