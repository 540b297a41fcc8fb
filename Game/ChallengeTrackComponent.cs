/*
 * A challenge against one set enemy. init loads the stars and a winner flag, both keyed from
 * AdditionalName, and builds the versus race. checkScore and walkover only set IsPlayerWinner,
 * whose setter saves the flag and raises the stars to 3 on a win.
 */
using UnityEngine;

/// <summary>
/// A challenge against one enemy: winning sets stars to 3. Attempted and won flags are saved under
/// AdditionalName.
/// </summary>
[System.Serializable]
public class ChallengeTrackComponent : ATrackComponent
{
	public RacerProfile Enemy;
	public int laps = 3;
	public DifficultLevel diffLevel;
	private bool isPlayerWinner;

	public ChallengeTrackComponent()
	{
	}

	public override void init(string additionalName)
	{
		AdditionalName = string.Format("{0}{1}isChallengePassed", GameManager.Instance.tracks[trackIndex].name, additionalName);
		raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
		// The flag's key extends AdditionalName, so AdditionalName must be built first.
		isPlayerWinner = PreferencesWrapper.loadBoolPropery(string.Format("{0}isPlayerWinner", AdditionalName));

		raceRules = new VersusRace(laps, diffLevel, Enemy);
	}

	public override string Name()
	{
		return "challengeRace";
	}

	public override string description()
	{
		return "challengeDescription";
	}

	public override string watermarkDescription()
	{
		return "challengeWatermarkDescription";
	}

	public override void checkScore()
	{
		// Unlike the base class, only first place counts.
		IsPlayerWinner = RaceRules.Player.Stats.Place == 1;
	}

	public override void walkover(CupLeague league)
	{
		IsPlayerWinner = false;
	}

	public bool IsPlayerWinner
	{
		get { return isPlayerWinner; }
		set
		{
			isPlayerWinner = value;
			PreferencesWrapper.savePropery(string.Format("{0}isPlayerWinner", AdditionalName), value);
			// A loss never lowers stored stars; a win with stars already 3 skips the save.
			if (value && RaceStars != 3) RaceStars = 3;
		}
	}
}
