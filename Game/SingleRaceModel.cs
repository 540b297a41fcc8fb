/*
 * Configures a single-player race (lap count, difficulty and enemy line-up), then loads the level
 * if the track is unlocked. init reads the lap count and difficulty index from preferences. Their
 * setters write them back and also push the value into RaceRules, so moreLaps, lessLaps,
 * NextDiffLevel and PrevDiffLevel can step them. Which difficulty applies depends on the deploy
 * type: WorldPaid uses the player's chosen index, and other builds use a fixed index per track.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class SingleRaceModel : AModeModel
{
    [HideInInspector]
    public SingleRaceTrackComponent[] TrackComponents;
    /// <summary>
    /// Enemy sets keyed by difficulty index; loadLevel takes the first match and falls back to the
    /// default enemies when there is no match or it is empty.
    /// </summary>
    public SingleRaceEnemies[] EnemiesPerDificulty;

    int _currentDiffIndex;

    public int[] LapsPerTrack;
    public int[] DifficultyLevelsPerTrack;
    
    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;

    /// <summary>
    /// Defaults to 3 laps until init replaces it with the saved value.
    /// </summary>
    int _laps = 3;
    public int MaxLaps = 5;

    [Serializable]
    public class SingleRaceEnemies
    {
        public int DifficultyLevelIndex;
        public RacerProfile[] Enemies;
    }

    public override void init()
    {
        _laps = PreferencesWrapper.loadIntPropery("SingleRaceLaps", _laps);
        _currentDiffIndex = PreferencesWrapper.loadIntPropery("SingleRaceDiffIndex", _currentDiffIndex);
        
        TrackComponents = new SingleRaceTrackComponent[GameManager.Instance.tracks.Length];
        for (int i = 0; i < TrackComponents.Length; i++)
        {
            TrackComponents[i] = new SingleRaceTrackComponent();
            TrackComponents[i].trackIndex = i;
            TrackComponents[i].init("SingleRaceModel");
            // LapsPerTrack needs at least as many entries as GameManager.tracks, or this indexing
            // throws.
            TrackComponents[i].laps = LapsPerTrack[i];
        }
        RaceRules.LapPerRace = _laps;
        RaceRules.DifficultLevel = CurrentDiffLevel;   
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get { return TrackComponents[currentTrack]; }
    }

    public override int getTrackComponentSize()
    {
        return TrackComponents.Length;
    }

    public override int getRaceHardPrize(int place)
    {
        // WorldFree builds pay 50 hard currency for first place; checkScore adds the same 50 to
        // BigPoints.
        if (GameManager.Instance.GameDeployType == GameType.WorldFree &&
            place == 1)
        {
            return 50;
        }
        return 0;
    }

    public override void loadLevel()
    {
        Debug.Log("single race.load level - start: "+Time.realtimeSinceStartup);
        RaceRules.raceModel = this;
        RaceRules.LapPerRace = Laps;
        RaceRules.DifficultLevel = CurrentDiffLevel;

        // A locked track loads nothing, though RaceRules has already been updated above.
        if (CurrentTrack.IsUnlocked)
        {
            SingleRaceEnemies enemies =
                EnemiesPerDificulty.FirstOrDefault(epd => epd.DifficultyLevelIndex == CurrentDiffIndex);
            if (enemies != null && enemies.Enemies != null && enemies.Enemies.Length > 0)
            {
                GameManager.Instance.singlePlayer.Enemies = enemies.Enemies;
            }
            else
            {
                GameManager.Instance.singlePlayer.RestoreEnemies();
            }
            GameManager.Instance.CurrentModel = this;
            GA.API.Design.NewEvent("Single Race Started", CurentTrackIndex);
			GameManager.Instance.load();
            Debug.Log("single race.load level - end: " + Time.realtimeSinceStartup);
        }

    }

    public DifficultLevel CurrentDiffLevel
    {
        get { return GameManager.Instance.singlePlayer.diffLevels[CurrentDiffIndex]; }
    }

    protected int CurrentDiffIndex
    {
        get
        {
            // Only WorldPaid uses the saved choice; in other builds the setter still saves, but
            // the getter keeps returning DifficultyLevelsPerTrack for the current track.
            if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
                return _currentDiffIndex;
            else
                return DifficultyLevelsPerTrack[currentTrack];
        }
        set
        {
            _currentDiffIndex = value;
            RaceRules.DifficultLevel = CurrentDiffLevel;
            PreferencesWrapper.savePropery("SingleRaceDiffIndex", value);
        }
    }

    public void NextDiffLevel()
    {
        // Wraps to 0 after the last level: with 4 levels, index 3 becomes (3 + 1) % 4 = 0.
        CurrentDiffIndex = ((CurrentDiffIndex + 1) % GameManager.Instance.singlePlayer.diffLevels.Length);
    }

    public void PrevDiffLevel()
    {
        int ind = CurrentDiffIndex - 1;
        if (ind < 0)
        {
            ind = GameManager.Instance.singlePlayer.diffLevels.Length - 1;
        }
        CurrentDiffIndex = ind;
    }

    /// <summary>
    /// The chosen lap count, kept in _laps and saved by the setter.
    /// </summary>
    public int Laps
    {
        get { return _laps; }
        protected set
        {                        
            _laps = value;
            RaceRules.LapPerRace = value;
            PreferencesWrapper.savePropery("SingleRaceLaps", value);
        }
    }

    public void moreLaps()
    {
        // With MaxLaps 5, laps 4 gives 5 % 5 = 0, which the check turns into 5, and laps 5 gives
        // 1, so the count cycles from 1 to 5.
        Laps = (Laps + 1) % MaxLaps;
        if (_laps <= 0)
        {
            Laps = MaxLaps;
        }
    }
    public void lessLaps()
    {
        // Going below 1 wraps to MaxLaps: with MaxLaps 5, laps 1 becomes 0 and then 5.
        Laps--;
        if (Laps <= 0)
        {
            Laps = MaxLaps;
        }
    }

    public override void checkScore()
    {
        if (GameManager.Instance.GameDeployType == GameType.WorldFree &&
            RaceRules.Player.Stats.Place == 1) {
            
            GameManager.Instance.dummy.player.BigPoints += 50;
        }        
        // Base scoring runs after the WorldFree bonus, and SetBestPlace then records the place.
        base.checkScore();
        SetBestPlace(RaceRules.Player.Stats.Place);
        GA.API.Design.NewEvent(String.Format("Place Obtained In Single Race {0} {1}", CurentTrackIndex, CurrentDiffLevel.name),RaceRules.Player.Stats.Place);
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        return AiSpeedModifier.Override ? AiSpeedModifier : GameManager.Instance.singlePlayer.AiModifier;
    }
}
