/*
 * Runs bet races on any track: init builds one BetRaceTrackComponent per GameManager track and
 * restores the saved difficulty index. loadLevel does not load the level itself; it asks the bet
 * server for opponent names, and the PlayerNamesObtained handler applies laps and difficulty,
 * swaps in that level's enemies, raises RaceStartingEvent and then loads. The difficulty index is
 * shared state: it picks both the DifficultLevel in singlePlayer.diffLevels and the entry in
 * DificultyLevels, and every change is saved to preferences.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BetRaceModel : AModeModel
{

    [HideInInspector]
    public BetRaceTrackComponent[] trackComponents;
    private int laps = 3;
    public int maxLaps = 5;
    public ATrackComponent.StartRaceNitroSpeedup[] Speedups= new  ATrackComponent.StartRaceNitroSpeedup[10];
    /// <summary>
    /// Player's bets when he want to race
    /// </summary>
    [System.Serializable]
    public class BetRaceDifficultyLevel
    {
        public int Cost;
        public int FirstPrize;
        public int SecondPrize;
        public int ThirdPrize;
        public RacerProfile[] Enemies;
    }
    public BetRaceDifficultyLevel[] DificultyLevels;
    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;
    /// <summary>
    /// init replaces this with the value loaded for "BetRaceDiffIndex", passing 1 as the fallback.
    /// </summary>
    private int currentDiffIndex=1;
    /// <summary>
    /// fires when race is about to start
    /// </summary>
    public event EventHandler RaceStartingEvent;
    protected virtual void OnRaceStartingEvent(EventArgs e)
    {
      
            EventHandler handler = RaceStartingEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        
           
        
    }

    public override void init()
    {
        currentDiffIndex = PreferencesWrapper.loadIntPropery("BetRaceDiffIndex", currentDiffIndex);
        this.trackComponents = new BetRaceTrackComponent[GameManager.Instance.tracks.Length];
        for (int i = 0; i < this.trackComponents.Length; i++)
        {
            this.trackComponents[i] = new BetRaceTrackComponent();
            this.trackComponents[i].trackIndex = i;
            this.trackComponents[i].init("BetRaceModel");
        }
        // RaceRules reads trackComponents[currentTrack], so these assignments only work after the
        // array above is filled.
        this.RaceRules.LapPerRace = this.laps;
        RaceRules.DifficultLevel = CurrentDiffLevel;
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get
        {
            return trackComponents[currentTrack];
        }
    }

    public override int getTrackComponentSize()
    {
        return trackComponents.Length;
    }

    public override void loadLevel()
    {
        // Loading waits until the bet server reports player names; HandlePlayerNamesObtained does
        // the actual load.
        GameManager.Instance.server.BetServer.PlayerNamesObtained += new EventHandler<PlayerNames>(HandlePlayerNamesObtained);
        GameManager.Instance.server.BetServer.GetNames();
       
    }

    void HandlePlayerNamesObtained(object sender, PlayerNames e)
    {
        // Unsubscribing first makes the handler one-shot, so a later names reply does not start
        // another load.
        GameManager.Instance.server.BetServer.PlayerNamesObtained -= HandlePlayerNamesObtained;
        this.RaceRules.LapPerRace = this.laps;
        RaceRules.DifficultLevel = CurrentDiffLevel;
        // On a locked track nothing loads, though laps and difficulty have already been applied
        // above.
        if (CurrentTrack.IsUnlocked)
        {
            // The level's own array is assigned, so the renaming below also changes the entries
            // stored in DificultyLevels; it needs at least as many entries as names received.
            GameManager.Instance.singlePlayer.Enemies = DificultyLevels[CurrentDiffIndex].Enemies;
            for (int i = 0; i < e.Names.Length; i++)
            {
                GameManager.Instance.singlePlayer.Enemies[i].name = e.Names[i];
            }



            
            GameManager.Instance.CurrentModel = this;
            RaceRules.raceModel = this;
            EventHandler handler = RaceStartingEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
           
            GA.API.Design.NewEvent("Bet Race Started", CurentTrackIndex);
            GameManager.Instance.load();
        }
    }


    public override int getRaceSoftPrize(int place)
    {
        // Places 1 to 3 read the prize table of the bet mode held by GameManager's multiplayer;
        // any other place gets 0.
        if (place == 1)
            return GameManager.Instance.multiplayer.betMode.DificultyLevel.FirstPrize;
        else if (place == 2)
            return GameManager.Instance.multiplayer.betMode.DificultyLevel.SecondPrize;
        else if (place == 3)
            return GameManager.Instance.multiplayer.betMode.DificultyLevel.ThirdPrize;
        return 0;
    }

    public DifficultLevel CurrentDiffLevel
    {
        get
        {
            return GameManager.Instance.singlePlayer.diffLevels[CurrentDiffIndex];
        }
    }

    public BetRaceDifficultyLevel DificultyLevel
    {
        get
        {
            return DificultyLevels[CurrentDiffIndex];
        }
    }

    public int CurrentDiffIndex
    {
        get
        {
            return currentDiffIndex;
        }
        set
        {
            // Wraps around: with three levels, setting 4 stores 1. The race difficulty is updated
            // and the index saved straight away.
            currentDiffIndex = value%DificultyLevels.Length;
            RaceRules.DifficultLevel = this.CurrentDiffLevel;
            PreferencesWrapper.savePropery("BetRaceDiffIndex", currentDiffIndex);
        }
    }

    public override void checkScore()
    {
        base.checkScore();
        GA.API.Design.NewEvent(string.Format("Place Obtained In Bet {0} Diff {1}", CurentTrackIndex, CurrentDiffIndex), this.RaceRules.Player.Stats.Place);
    }
    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        // The mode's own modifier wins only when its Override flag is set; otherwise the
        // single-player default is used.
        if (this.AiSpeedModifier.Override) { return this.AiSpeedModifier; }
        return GameManager.Instance.singlePlayer.AiModifier;
    }
}
