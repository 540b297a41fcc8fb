/*
 * Head-to-head track mode against one enemy profile. The result is saved as flags and counts as 3
 * stars once won. init loads the saved values under keys built from AdditionalName. Because the
 * property setters save under those keys, init must run before them.
 */
using System.Linq;

using UnityEngine;
using GA;

[System.Serializable]
public class VersusTrackComponent : ATrackComponent
{
	public RacerProfile Enemy;
	public int laps = 3;
	public DifficultLevel diffLevel;
	public CupModel.CupDifficultyLevel[] DifficultyLevelsForGameType;
	private bool isPlayerWinner;
	private bool isPlayerTriedVersus;
	
	
	public VersusTrackComponent()
	{
	}
	
	public override void init (string additionalName)
	{
		// Star count is stored under the key ending in "isPassed".
		AdditionalName = string.Format("{0}{1}isPassed", GameManager.Instance.tracks[trackIndex].name, additionalName);
		raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
		
		// Uses the first DifficultyLevelsForGameType entry matching the current deploy type. If no
		// entry matches, it uses diffLevel.
		raceRules = new VersusRace(laps, 
		                           DifficultyLevelsForGameType.Any(level => level.DifficultyForType == GameManager.Instance.GameDeployType)
		                           ? DifficultyLevelsForGameType.First(level => level.DifficultyForType == GameManager.Instance.GameDeployType).DifficultyLevel
		                           : diffLevel,
		                          Enemy);
		
		isPlayerTriedVersus = PreferencesWrapper.loadBoolPropery(string.Format("{0}isPlayerTriedVersus", AdditionalName));
		isPlayerWinner = PreferencesWrapper.loadBoolPropery(string.Format("{0}isPlayerWinner", AdditionalName));
	}
	
	public override string Name ()
	{
		return "Versus Race";
	}
	
	public override string description ()
	{
		return "versusDescription";
	}
	
	public override string watermarkDescription()
	{
		return "versusWatermarkDescription";
	}
	
	public override void checkScore ()
	{
		IsPlayerTriedVersus = true;
		
		// Only first place counts as a win; any other place saves the flag as false.
		int place = RaceRules.Player.Stats.Place;
		
		if (place == 1)
		{
			IsPlayerWinner = true;
		} else {
			IsPlayerWinner = false;
		}
	}
	
	public override void updateLeague (CupLeague league)
	{
	}
		
	public override void walkover (CupLeague league)
	{
		// A walkover counts as a tried loss.
		IsPlayerWinner = false;
		IsPlayerTriedVersus = true;
	}
	
	public bool IsPlayerWinner {
		get { return isPlayerWinner; }
		set 
		{ 
			isPlayerWinner = value; 
			PreferencesWrapper.savePropery(string.Format("{0}isPlayerWinner", AdditionalName), value); 
			// Stars are set to 3 on a win and never lowered by a later loss.
			if (value && RaceStars != 3) RaceStars = 3;
		}
	}
	
	public bool IsPlayerTriedVersus {
		get { return isPlayerTriedVersus; }
		set { isPlayerTriedVersus = value; PreferencesWrapper.savePropery(string.Format("{0}isPlayerTriedVersus", AdditionalName), value);}
	}
}
