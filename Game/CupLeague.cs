/*
 * Runs one cup as a league. Its tracks, of four race kinds, are gathered into one map keyed by
 * queue index, and a scoreboard holds a points record for the player followed by each enemy.
 * Progress is a track index saved in preferences under the cup name, and points are saved per
 * racer name. After each race, udpdateLeague or walkover lets the track apply points and the
 * scoreboard is re-sorted. init must run first, since it fills both collections and loads the
 * saved index.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class CupLeague
{ 
    /// <summary>
    /// Keyed by queueIndex across all four wrapper arrays; a key used twice makes Dictionary.Add in
    /// init throw ArgumentException.
    /// </summary>
    private Dictionary<int, ATrackComponent> trackComponents = new Dictionary<int, ATrackComponent>();
    /// <summary>
    /// Replaced by a new list on every sortScores call, so a reference taken earlier from
    /// Scoreboard keeps the old order.
    /// </summary>
    private List<LeagueProfile> scoreboard = new List<LeagueProfile>();

    [Serializable]
    public class TimeTrialCupWrapper
    {
        public TimeTrialTrackComponent trakComponent;
        public int queueIndex;
		public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;
		public ComicDefinition Comic;
    }

    [Serializable]
    public class SingleRaceCupWrapper
    {
        public SingleRaceTrackComponent trakComponent;
        public int queueIndex;
		public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;
		public ComicDefinition Comic;
    }

	[Serializable]
	public class DestructionRaceCupWrapper
	{
		public DestructionRaceTrackComponent trakComponent;
		public int queueIndex;
		public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;
		public ComicDefinition Comic;
	}

	[Serializable]
	public class EliminationRaceCupWrapper
	{
		public EliminationRaceTrackComponent trakComponent;
		public int queueIndex;
		public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;
		public ComicDefinition Comic;
	}

    
    public TimeTrialCupWrapper[] timeTrials;

    public SingleRaceCupWrapper[] singles;

	public DestructionRaceCupWrapper[] destructions;

	public EliminationRaceCupWrapper[] eliminations;
   
    private string additionalName;

    private int currentTrackIndex;
       
    /// <summary>
    /// Only the time-trial loop sets no difficulty. The saved index goes straight into the field
    /// instead of through CurrentTrackIndex, so loading does not write it back. A second init on
    /// the same instance throws on the first Add, because the keys are already present.
    /// </summary>
    public void init(string cupName, DifficultLevel diffLevel, CupModel cup)
    {
        
        additionalName = cupName;
        foreach (TimeTrialCupWrapper cTimetrial in timeTrials)
        {
            cTimetrial.trakComponent.init(cupName);
            trackComponents.Add(cTimetrial.queueIndex , cTimetrial.trakComponent);
        }

        foreach (SingleRaceCupWrapper cupWrapper in singles)
        {
            cupWrapper.trakComponent.init(cupName);
            cupWrapper.trakComponent.RaceRules.DifficultLevel = diffLevel;
            trackComponents.Add(cupWrapper.queueIndex, cupWrapper.trakComponent);
        }

		foreach (DestructionRaceCupWrapper cupWrapper in destructions)
		{
			cupWrapper.trakComponent.init(cupName);
			cupWrapper.trakComponent.RaceRules.DifficultLevel = diffLevel;
			trackComponents.Add(cupWrapper.queueIndex, cupWrapper.trakComponent);
		}

		foreach (EliminationRaceCupWrapper cupWrapper in eliminations)
		{
			cupWrapper.trakComponent.init(cupName);
			cupWrapper.trakComponent.RaceRules.DifficultLevel = diffLevel;
			trackComponents.Add(cupWrapper.queueIndex, cupWrapper.trakComponent);
		}

        // --------------leagueProfiles creation -------------
        {
            LeagueProfile leagueProfile = new LeagueProfile();
            leagueProfile.init(GameManager.Instance.dummy.player);
            scoreboard.Add(leagueProfile);

            foreach(RacerProfile profile in cup.enemies)
            {
				LeagueProfile enemyLeagueProfile = new LeagueProfile();
				enemyLeagueProfile.init(profile);
                scoreboard.Add(enemyLeagueProfile);
            }
        }
        // ----------------------------------------------------



        currentTrackIndex = PreferencesWrapper.loadIntPropery(additionalName);

        sortScores();
    }

    public ATrackComponent CurrentTrackComponent
    {
        get
        {
            // Throws KeyNotFoundException when no track has this queue index, for example index 4
            // in a cup whose tracks are queued 0 to 3.
            return trackComponents[CurrentTrackIndex];
        }
    }

    public int CurrentTrackIndex
    {
        get { return currentTrackIndex; }
        // Every assignment, including the increment in nextRace, saves the new value under the cup
        // name.
        protected set
        {
            currentTrackIndex = value;
            PreferencesWrapper.savePropery(additionalName, value);
        }
    }

    public void resetLeague()
    {
        CurrentTrackIndex = 0;
            foreach(LeagueProfile profile in scoreboard)
            {
                profile.resetPoints();
            }
    }
    
    public bool isLeagueEnded()
    {
        // Assumes queue indices run from 0 to Count - 1; with four tracks, the league ends once
        // the index reaches 4.
        if (CurrentTrackIndex >= trackComponents.Count)
        {
            return true;
        }
        return false;
    }

    public bool isPlayerReadyForVersus()
    {
        // True only after the last race, when the player holds one of the top two sorted places.
        // The || short-circuits, so scoreboard[1] is read only when the player is not first.
        if (isLeagueEnded() && (scoreboard[0].getProfileName() == GameManager.Instance.dummy.player.name || scoreboard[1].getProfileName() == GameManager.Instance.dummy.player.name))
        { 
            return true;
        }
        return false;
    }

    public void nextRace()
    {
        CurrentTrackIndex++;
    }

    public void sortScores()
    {
         // OrderBy is a stable sort, so racers the comparer rates equal (same points, neither of
         // them the player) keep their previous relative order.
         scoreboard = scoreboard.OrderBy(lp=>lp,new LeagueProfileComparer()).ToList();
        
    }

    public static int sortProfiles(LeagueProfile x, LeagueProfile y)
    {
        if (x.LeaguePoints > y.LeaguePoints)
        {
            return -1;
        }

        if (x.LeaguePoints < y.LeaguePoints)
        {
            return 1;
        }

        if (x.getProfileName().Equals(GameManager.Instance.dummy.player.name))
        {
            return -1;
        }

        if (y.getProfileName().Equals(GameManager.Instance.dummy.player.name))
        {
            return 1;
        }

        return 0;
    }

    public List<LeagueProfile> Scoreboard
    {
        get { return scoreboard; }
    }
    
    public int calculateStars()
    {
        // Worked example for five tracks rated 3, 3, 2, 0, 0: zeroStarCounter is 2 and
        // nonThreeStarCounter is 3. The zero-star test fails because 3 is not above 3, so the
        // result is 1 star.
        int zeroStarCounter = 0;
        int nonThreeStarCounter = 0;
        foreach (KeyValuePair< int,ATrackComponent> trackComponent in trackComponents)
        {
            if (trackComponent.Value.RaceStars == 0)
            {
                zeroStarCounter++;
                nonThreeStarCounter++;
            }
            else if (trackComponent.Value.RaceStars != 3)
            { 
                nonThreeStarCounter++;          
            }                                               
        }
          
        // Zero stars needs at least two zero-star tracks and at least four tracks short of three
        // stars. Three or more short tracks gives 1 star, one or two gives 2, and none gives 3.
        if (zeroStarCounter > 1 && nonThreeStarCounter > 3) //zero stars!
        {
            return 0;
        }
        else if (nonThreeStarCounter > 2) // 1 star
        {
            return 1;
        }
        else if (nonThreeStarCounter != 0) // 2 stars
        { 
            return 2;
        }
        else // 3 stars
        {
            return 3;
        }


    }

    public Dictionary<int, ATrackComponent> TrackComponents
    {
        get { return trackComponents; }
    }
    
    /// <summary>
    /// The track checks its own score and then updates this league's points; the re-sort afterwards
    /// keeps Scoreboard ordered by the new totals.
    /// </summary>
    public void udpdateLeague(ATrackComponent trackComponent)
    {
        trackComponent.checkScore();
        trackComponent.updateLeague(this);

        sortScores();
    }

    public void walkover(ATrackComponent trackComponent)
    {
        trackComponent.walkover(this);
        sortScores();
    }

    /// <summary>
    /// Chooses the wrapper array from the runtime type of the current track, then finds the wrapper
    /// holding that exact component by reference. Any type not matched by the first three tests is
    /// looked up among the time trials, and First throws InvalidOperationException if no wrapper
    /// holds the component.
    /// </summary>
    public SingleplayerMode.AiSpeedModifierWithFallback GetAiSpeedModifier()
    {
        if (CurrentTrackComponent is SingleRaceTrackComponent)
        {
            var wrapper = singles.First(s => s.trakComponent == CurrentTrackComponent);
            return wrapper.AiSpeedModifier;
        }
        else if (CurrentTrackComponent is EliminationRaceTrackComponent)
        {
            var wrapper = eliminations.First(s => s.trakComponent == CurrentTrackComponent);
            return wrapper.AiSpeedModifier;
        }
		else if (CurrentTrackComponent is DestructionRaceTrackComponent)
		{
			var wrapper = destructions.First(s => s.trakComponent == CurrentTrackComponent);
			return wrapper.AiSpeedModifier;
		}
		else
		{
			var wrapper = timeTrials.First(s => s.trakComponent == CurrentTrackComponent);
			return wrapper.AiSpeedModifier;
		}
    }

	public ComicDefinition GetComic
	{
		get
		{
			if (CurrentTrackComponent is SingleRaceTrackComponent)
			{
					var wrapper = singles.First(s => s.trakComponent == CurrentTrackComponent);
					return wrapper.Comic;
			}
			else if (CurrentTrackComponent is EliminationRaceTrackComponent)
			{
					var wrapper = eliminations.First(s => s.trakComponent == CurrentTrackComponent);
					return wrapper.Comic;
			}
			else if (CurrentTrackComponent is DestructionRaceTrackComponent)
			{
					var wrapper = destructions.First(s => s.trakComponent == CurrentTrackComponent);
					return wrapper.Comic;
			}
			else
			{
				var wrapper = timeTrials.First(s => s.trakComponent == CurrentTrackComponent);
				return wrapper.Comic;
			}
		}
	}
}




/// <summary>
/// Pairs a racer profile with league points saved under the racer's name plus "careerPoints", so
/// two profiles with the same name share one stored total.
/// </summary>
public class LeagueProfile
{
    ARacerProfile profile;
    int leaguePoints;

    public void init(ARacerProfile profile)
    {
        this.profile = profile;
        leaguePoints = PreferencesWrapper.loadIntPropery(profile.name + "careerPoints");
    }

    public int LeaguePoints
    {
        get
        {
            return leaguePoints;
        }

        set
        {
            leaguePoints = value;
            PreferencesWrapper.savePropery(profile.name + "careerPoints", value);
        }
    }

    public void resetPoints()
    {
        LeaguePoints = 0;
    }

    public String getProfileName()
    {
        return profile.name;
    }
}

public class LeagueProfileComparer : IComparer<LeagueProfile>
{
    #region IComparer<LeagueProfile> Members

    /// <summary>
    /// A negative result puts x first. More points wins; on equal points the player goes ahead; two
    /// non-player racers with equal points compare as 0.
    /// </summary>
    public int Compare(LeagueProfile x, LeagueProfile y)
    {
        if (x.LeaguePoints > y.LeaguePoints)
        {
            return -1;
        }

        if (x.LeaguePoints < y.LeaguePoints)
        {
            return 1;
        }

        if (x.getProfileName().Equals(GameManager.Instance.dummy.player.name))
        {
            return -1;
        }

        if (y.getProfileName().Equals(GameManager.Instance.dummy.player.name))
        {
            return 1;
        }

        return 0;
    }
    #endregion

}
