using UnityEngine;

/// <summary>
/// Online race: stars by place, saved under AdditionalName. Not part of any cup.
/// </summary>
[System.Serializable]
public class MultiplayerTrackComponen : ATrackComponent
{
	public MultiplayerTrackComponen()
	{
	}

	public override void init(string additionalName)
	{
		AdditionalName = string.Format("{0}{1}multiplayerRaceStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
		raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);

		raceRules = new MultiplayerRace();
	}

	public override string Name()
	{
		return "multiplayerRace";
	}

	public override string description()
	{
		return "multiplayerRaceDescription";
	}

	public override string watermarkDescription()
	{
		return "multiplayerRaceWatermarkDescription";
	}
}
