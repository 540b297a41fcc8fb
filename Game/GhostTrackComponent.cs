using UnityEngine;

/// <summary>
/// Ghost race: the player against recorded runs of other players; stars by place, saved under
/// AdditionalName. Not part of any cup.
/// </summary>
[System.Serializable]
public class GhostTrackComponent : ATrackComponent
{
	public GhostTrackComponent()
	{
	}

	public override void init(string additionalName)
	{
		AdditionalName = string.Format("{0}{1}ghostRaceStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
		raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);

		raceRules = new GhostRace();
	}

	public override string Name()
	{
		return "ghostRace";
	}

	public override string description()
	{
		return "ghostRaceDescription";
	}

	public override string watermarkDescription()
	{
		return "ghostRaceWatermarkDescription";
	}
}
