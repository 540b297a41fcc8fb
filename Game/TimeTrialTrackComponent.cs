/*
 * Time-trial track mode that keeps star ratings and best lap and total times in saved preferences.
 * init builds the preference keys from the track name and a suffix, loads saved values and creates
 * a TimeRace. init must run before the best-time setters, since they save under those keys. After
 * a race, checkScore updates the best times and sets tempStar. updateLeague and walkover use it to
 * award league points by position.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class TimeTrialTrackComponent : ATrackComponent
{
	private int timeRaceStars;
	public float bronzeTime;
	public float silverTime;
	public float goldTime;
	/// <summary>
	/// Stars earned in the last checked race; updateLeague uses it for the player's placing.
	/// </summary>
	private int tempStar;
	public int laps = 3;
	
	private float _bestTotalTime;
	private float _bestLapTime;
	
	private string _bestLapTimeKey;
	private string _bestTotalTimeKey;
	
	public TimeTrialTrackComponent()
	{

	}
	
	public float BestTotalTime {
		get { return _bestTotalTime; }
		protected set { _bestTotalTime = value; PreferencesWrapper.savePropery(_bestTotalTimeKey, _bestTotalTime); }
	}
	
	public float BestLapTime {
		get { return _bestLapTime; }
		protected set { _bestLapTime = value; PreferencesWrapper.savePropery(_bestLapTimeKey, _bestLapTime); }
	}
		
	public override void init (string additionalName)
	{
		AdditionalName = string.Format("{0}{1}timeRaceStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
		raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
		
		_bestLapTimeKey = string.Format("{0}{1}bestLapTime", GameManager.Instance.tracks[trackIndex].name, additionalName);
		_bestTotalTimeKey = string.Format("{0}{1}bestTotalTime", GameManager.Instance.tracks[trackIndex].name, additionalName);
		
		_bestTotalTime = PreferencesWrapper.loadFloatPropery(_bestTotalTimeKey);
		_bestLapTime = PreferencesWrapper.loadFloatPropery(_bestLapTimeKey);
		
		raceRules = new TimeRace (laps);
	}
	
	public override string Name ()
	{
		return "timeTrialRace";
	}
	
	public override string description ()
	{
		return "timeTrialDescription";
	}
	
	public override string watermarkDescription()
	{
		return "timeTrialWatermarkDescription";
	}
	
	public override void checkScore ()
	{
		float time = RaceRules.Player.Stats.TotalTime;
		// A stored 0 counts as "no record yet", so the first result is taken as it is rather than
		// run through Mathf.Min.
		if (BestLapTime == 0)
		{
			BestLapTime = ((TimeRace)raceRules).BestLapTime;
		} else {
			BestLapTime = Mathf.Min(BestLapTime, ((TimeRace)raceRules).BestLapTime);
		}
		
		if (BestTotalTime == 0)
		{
			BestTotalTime = RaceRules.Player.Stats.TotalTime;
		} else {
			BestTotalTime = Mathf.Min(BestTotalTime, RaceRules.Player.Stats.TotalTime);
		}
	
		
		// Limits are strict and checked from gold down. With gold 60, silver 70 and bronze 80, a
		// time of 65 gives 2 stars and exactly 60 also gives 2.
		if (time < goldTime) {
			GameManager.Instance.singlePlayer.PlayerWonTrack(trackIndex);
			tempStar = 3;
		} else if (time < silverTime) {
			tempStar = 2;
		} else if (time < bronzeTime) {
			tempStar = 1;		
		} else {
			tempStar = 0;
		}
		// updateLeague reads tempStar too.
		if (RaceStars < tempStar) {
			RaceStars = tempStar;
		}
	}
	
	public override void updateLeague (CupLeague league)
	{
		// Random sort keys shuffle the other entries. First throws if the player's profile is not
		// on the scoreboard.
		var scores = league.Scoreboard.OrderBy(lp => Random.Range(1, league.Scoreboard.Count)).ToList();
		var profile = scores.First(lp => lp.getProfileName().Equals(GameManager.Instance.dummy.player.name));
		scores.Remove(profile);
		
		// Stars set the player's index: 3 stars gives index 0, 2 gives 1 and 1 gives 2. With 0
		// stars, Random.Range(3, 5) gives index 3 or 4.
		scores.Insert((tempStar >= 1 && tempStar <= 3) ? 3 - tempStar : Random.Range(3, 5), profile);
		
		// Points come from SCORES by final list position.
		for (int i = 0; i < scores.Count; i++) {
			var rnPlayer = scores[i];
			rnPlayer.LeaguePoints += SCORES[i];
		}
	}
		
	public override void walkover (CupLeague league)
	{
		var scores = league.Scoreboard.OrderBy(lp => Random.Range(1, league.Scoreboard.Count)).ToList();
		var profile = scores.First(lp => lp.getProfileName().Equals(GameManager.Instance.dummy.player.name));
		scores.Remove(profile);
		// On a walkover the player is placed last and every other entry is shuffled.
		scores.Add(profile);
		
		for (int i = 0; i < scores.Count; i++) {
			var rnPlayer = scores[i];
			rnPlayer.LeaguePoints += SCORES[i];
		}
	}
	
	public int Laps {
		get { return laps; }
	}
}
