using UnityEngine;
using System.Linq;

/// <summary>
/// One track of a mode: its race rules, the stars earned on it (saved under AdditionalName) and
/// what a race or a walkover on it gives in a cup's league.
/// </summary>
[System.Serializable]
public abstract class ATrackComponent
{
	/// <summary>
	/// A start nitro for the enemy added as the EnemyIndex-th one.
	/// </summary>
	[System.Serializable]
	public class StartRaceNitroSpeedup
	{
		public int EnemyIndex;
		public float NitroSpeedUpTime;
	}

	/// <summary>
	/// League points by position in a race of a cup: the winner gets SCORES[0].
	/// </summary>
	public static readonly int[] SCORES = new int[] { 10, 8, 6, 4, 2 };

	public int trackIndex;
	public StartRaceNitroSpeedup[] EnemyStartNitroSettings;

	protected int raceStars;
	protected ARace raceRules;

	/// <summary>
	/// The preferences key of the stars; the kinds build it from the track, the mode and a suffix.
	/// </summary>
	public string AdditionalName { get; protected set; }

	/// <summary>
	/// Every change is saved under AdditionalName, so init must have run.
	/// </summary>
	public int RaceStars
	{
		get { return raceStars; }
		set
		{
			raceStars = value;
			PreferencesWrapper.savePropery(AdditionalName, value);
		}
	}

	public ARace RaceRules
	{
		get { return raceRules; }
	}

	public abstract void init(string additionalName);

	public abstract string Name();

	public abstract string description();

	public abstract string watermarkDescription();

	/// <summary>
	/// Stored stars are never lowered.
	/// </summary>
	public virtual void checkScore()
	{
		int stars = StarsForPlace(RaceRules.Player.Stats.Place);
		if (RaceStars < stars)
		{
			RaceStars = stars;
		}
	}

	/// <summary>
	/// A race outside any cup gives no league points.
	/// </summary>
	public virtual void updateLeague(CupLeague league)
	{
	}

	public virtual void walkover(CupLeague league)
	{
	}

	/// <summary>
	/// Stars for a place: 3 for the winner, 2 for second, 1 for third, none below.
	/// </summary>
	private static int StarsForPlace(int place)
	{
		return place >= 1 && place <= 3 ? 4 - place : 0;
	}

	/// <summary>
	/// The rivals are ranked by their places in the race on this track (rivals that were not in it
	/// come after, in random order) and the player goes in at index place - 1; index i earns
	/// SCORES[i]. The player's profile must be on the scoreboard.
	/// </summary>
	protected void AddLeaguePoints(CupLeague league, int place)
	{
		Ship[] ships = RaceRules == null || RaceRules.Ships == null ? new Ship[0] : RaceRules.Ships;
		var scores = league.Scoreboard.OrderBy(lp => RacePlace(ships, lp.getProfileName())).ThenBy(lp => Random.value).ToList();
		var profile = scores.First(lp => lp.getProfileName().Equals(GameManager.Instance.dummy.player.name));
		scores.Remove(profile);
		scores.Insert(Mathf.Clamp(place - 1, 0, scores.Count), profile);

		for (int i = 0; i < scores.Count && i < SCORES.Length; i++)
		{
			scores[i].LeaguePoints += SCORES[i];
		}
	}

	/// <summary>
	/// The place of the rival's ship (named after its profile) in the race, or none.
	/// </summary>
	private static int RacePlace(Ship[] ships, string name)
	{
		Ship ship = ships.FirstOrDefault(s => s != null && !(s is PlayerShip) && s.name == name);
		return ship != null ? ship.Stats.Place : int.MaxValue;
	}
}
