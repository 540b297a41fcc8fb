using UnityEngine;

/// <summary>
/// Online destruction (kill match): stars by place, saved under AdditionalName. Not part of any cup.
/// </summary>
[System.Serializable]
public class ChinaKillTrackComponent : ATrackComponent
{
	public ChinaKillTrackComponent()
	{
	}

	public override void init(string additionalName)
	{
		AdditionalName = string.Format("{0}{1}killMatchStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
		raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);

		raceRules = new MultiplayerDestructionRace();
	}

	public override string Name()
	{
		return "killMatch";
	}

	public override string description()
	{
		return "killMatchDescription";
	}

	public override string watermarkDescription()
	{
		return "killMatchWatermarkDescription";
	}
}
