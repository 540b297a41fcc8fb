/*
 * Tutorial track mode that only creates a TutorialRace; it keeps no scores or league points.
 */
using UnityEngine;
using GA;

[System.Serializable]
public class TutorialTrackComponent : ATrackComponent
{
    public TutorialTrackComponent()
    {
    }

	public override void init(string additionalName)
	{
		// Ignores additionalName, and loads and saves nothing.
		raceRules = new TutorialRace();
	}

	public override string Name ()
	{
		return "Tutorial Race";
	}
	
	public override string description ()
	{
		return "Tutorial";
	}
	
	public override string watermarkDescription()
	{
		return "tutorialRaceWatermarkDescription";
	}
	
	public override void checkScore ()
	{
		
	}
	
	public override void updateLeague (CupLeague league)
	{
	}
		
	public override void walkover (CupLeague league)
	{
	}
}
