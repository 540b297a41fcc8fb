using UnityEngine;

/// <summary>
/// The benchmark track: it sets up only the benchmark race, and has no stars and no league effect.
/// </summary>
[System.Serializable]
public class BenchmarkTrackComponent : ATrackComponent
{
	public BenchmarkTrackComponent()
	{
	}

	public override void init(string additionalName)
	{
		raceRules = new BenchmarkRace();
	}

	public override string Name()
	{
		return "benchmarkRace";
	}

	public override string description()
	{
		return "benchmarkDescription";
	}

	public override string watermarkDescription()
	{
		return "benchmarkWatermarkDescription";
	}

	public override void checkScore()
	{
	}
}
