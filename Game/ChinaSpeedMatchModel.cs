/*
 * Runs the online speed race mode. init builds one MultiplayerTrackComponen per track in
 * GameManager. loadLevel subscribes to the matchmaking events and asks the server for a game. When
 * the game is created, the handler charges the entry cost, unhooks the events, points the track's
 * MultiplayerRace rules at this model and loads the scene. After the race, checkScore pays the
 * first-place prize from the difficulty table and records the last track played.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Online speedrace mode
/// </summary>
[System.Serializable]
public class ChinaSpeedMatchModel : AModeModel
{
    /// <summary>
    /// Indexed by DifficultLevel; the lookups below fall back to entry 1, so the table needs at
    /// least two entries.
    /// </summary>
    public SpeedRaceDifficultyLevel[] difficulty;
    /// <summary>
    /// Built in init with trackIndex i at slot i, so currentTrack selects both the component and
    /// the matching GameManager track.
    /// </summary>
    public MultiplayerTrackComponen[] trackComponents;
    [HideInInspector]
    public string[] UserNames;
    public List<RaceResults> results;
    public RaceResults playerResults;
    /// <summary>
    /// Used by GetAiSpeedModifier only when its Override flag is set.
    /// </summary>
    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;

    /// <summary>
    /// Empty, and lastRaceTrackId is -1, until checkScore runs.
    /// </summary>
    [HideInInspector]
    public string lastRaceTrack = string.Empty;
    [HideInInspector]
    public int lastRaceTrackId = -1;
    [HideInInspector]
    public bool wasSend = true;

    int difficultLevel;
    /// <summary>
    /// Choose a difficulty level for online mode
    /// </summary>
    public int DifficultLevel
    {
        get {
            return difficultLevel;
        }
        set {
            // Negative values are accepted, and the prize and cost lookups then treat them like
            // level 1.
            if (value < difficulty.Length)
                difficultLevel = value;
        }
    }
    //bots 
    public List<int> botsInNextMatch = new List<int>();

    public event EventHandler GameStarting;
    protected virtual void OnGameStarting(EventArgs e)
    {
        // The handler list is copied before the null check, so an unsubscribe between the check
        // and the call cannot leave a null delegate.
        EventHandler handler = GameStarting;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    /// <summary>
    /// Replaces the track components, results and playerResults, so earlier results are lost. It
    /// must run before anything reads CurrentTrackComponent or getTrackComponentSize.
    /// </summary>
    public override void init()
    {
        this.trackComponents = new MultiplayerTrackComponen[GameManager.Instance.tracks.Length];
        for (int i = 0; i < this.trackComponents.Length; i++)
        {
            this.trackComponents[i] = new MultiplayerTrackComponen();
            this.trackComponents[i].trackIndex = i;
            this.trackComponents[i].init("MultiplayerMode");
        }

        results = new List<RaceResults>();
        playerResults = new RaceResults(string.Empty, 0,0,true);
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get
        {
            // Throws if currentTrack is negative, which CurentTrackIndex can leave in place.
            return trackComponents[currentTrack];
        }
    }

    public override int getTrackComponentSize()
    {
        return trackComponents.Length;
    }

    /// <summary>
    /// Loads up a online level preparing enviroment for matchmaker and nen notify the server
    /// </summary>
    public override void loadLevel()
    {
        GameManager.Instance.singlePlayer.RestoreEnemies();
        // These subscriptions stay until UnregisterEvents runs from HandleGameCreated or
        // HandleQuitFromLobby.
        GameManager.Instance.server.MultiplayerGame.GameCreated += new EventHandler(HandleGameCreated);
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby += new EventHandler(HandleQuitFromLobby);
        GameManager.Instance.server.MultiplayerGame.UserJoined += new EventHandler<UserJoinedArgs>(HandleUserJoined);
        
            // The last argument selects the match type: 0 here for speed, 1 for destruction.
            GameManager.Instance.server.MultiplayerGame.FindNewGame(DifficultLevel, currentTrack, 0);
   


    }

    /// <summary>
    /// The cast of RaceRules to MultiplayerRace below throws if the current track's rules are of
    /// another type.
    /// </summary>
    void HandleGameCreated(object sender, EventArgs e)
    {
        this.bonusGiven = false;
        if (GameManager.Instance.GameDeployType == GameType.China)
        {
            // Entry cost is only charged in the China deploy type, once per created game.
            GameManager.Instance.dummy.player.BigPoints -= this.GetDifficultyCost(true);
            GameManager.Instance.dummy.player.SmallPoints -= this.GetDifficultyCost(false);
        }

        // Unhooked before loading so that a later GameCreated cannot charge or load twice.
        this.UnregisterEvents();


        ((MultiplayerRace)this.RaceRules).raceModel = this;
        ((MultiplayerRace)this.RaceRules).ShipsRoot = null;
        ((MultiplayerRace)this.RaceRules).WasInitialized = false;
            // Raised after the race rules are reset and before the scene load starts.
            this.OnGameStarting(EventArgs.Empty);
            GA.API.Design.NewEvent("Multiplayer Race Started", this.CurentTrackIndex);
            wasSend = true;
            GameManager.Instance.singlePlayer.RestoreEnemies();
            GameManager.Instance.CurrentModel = this;
            GameManager.Instance.load();
        
    }

    void HandleQuitFromLobby(object sender, EventArgs e)
    {
        this.UnregisterEvents();
    }

    void HandleUserJoined(object sender, UserJoinedArgs e)
    {
        // Each join replaces the whole name array with the one carried by the event.
        this.UserNames = e.Names;

    }

    /// <summary>
    /// Removing a handler that is not attached has no effect, so whichever handler runs second
    /// finds nothing left to remove.
    /// </summary>
    private void UnregisterEvents()
    {
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= this.HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.GameCreated -= this.HandleGameCreated;
        GameManager.Instance.server.MultiplayerGame.UserJoined -= this.HandleUserJoined;
    }

    public override int getRaceHardPrize(int place)
    {
        // Unlike destruction, the first-place prize here ignores the deploy type.
        if(place ==1) return GetDifficultyPrize(true);
        return 0;
    }

    public override int getRaceSoftPrize(int place)
    {
        if (place == 1) return GetDifficultyPrize(false);
        return 0;
    }

    public override void checkScore()
    {

        // Read once for the bonus check; the analytics event reads the place again.
        int place = this.RaceRules.Player.Stats.Place;
        // bonusGiven is reset when a game is created, so the win prize is paid once per match.
        if (!bonusGiven && place == 1)
        {
            int hardPrize = GetDifficultyPrize(true);
            int softPrize = GetDifficultyPrize(false);
            // Added straight to the player's totals instead of going through base.checkScore, so
            // no leaderboard score or best place is recorded in this mode.
            GameManager.Instance.dummy.player.BigPoints += hardPrize;
            GameManager.Instance.dummy.player.SmallPoints += softPrize;
            bonusGiven = true;
        }

        GA.API.Design.NewEvent(string.Format("Place Obtained In Multiplayer {0}", this.CurentTrackIndex), this.RaceRules.Player.Stats.Place);
        lastRaceTrack = this.CurrentTrack.TrackDisplayedName;
        lastRaceTrackId = this.CurentTrackIndex;
    }




    /// <summary>
    /// For example, level 2 with diamonds set returns difficulty[2].PrizeHard, while level 1 or -1
    /// returns difficulty[1].PrizeHard.
    /// </summary>
    private int GetDifficultyPrize(bool diamonds)
    {
        // Only indices 0 and 2 are matched; every other index falls back to entry 1.
        switch (DifficultLevel)
        {
            case 0:
                return diamonds ? difficulty[0].PrizeHard : difficulty[0].PrizeSoft;
            case 2:
                return diamonds ? difficulty[2].PrizeHard : difficulty[2].PrizeSoft;
            default:
                return diamonds ? difficulty[1].PrizeHard : difficulty[1].PrizeSoft;
        }
    }

    /// <summary>
    /// Uses the same fallback as the prize lookup; level 0 with diamonds false returns
    /// difficulty[0].CostSoft. HandleGameCreated charges this cost.
    /// </summary>
    public int GetDifficultyCost(bool diamonds)
    {
        switch (DifficultLevel)
        {
            case 0:
                return diamonds ? difficulty[0].CostHard : difficulty[0].CostSoft;
            case 2:
                return diamonds ? difficulty[2].CostHard : difficulty[2].CostSoft;
            default:
                return diamonds ? difficulty[1].CostHard : difficulty[1].CostSoft;
        }
    }



    public ShipProfile.MULTIPAYER_DIFF_CATEGORY MultiplayerDifficulty
    {
        get
        {
            // Always reports EASY, whatever the chosen level.
            return ShipProfile.MULTIPAYER_DIFF_CATEGORY.EASY;
        }
    }

    /// <summary>
    /// Close current mode and load menu.
    /// </summary>
    public override void quit()
    {
        // Leaves the online game before the base class loads the menu.
        GameManager.Instance.server.MultiplayerGame.ExitGame();
        base.quit();
    }

    /// <summary>
    /// One entry per difficulty level: the costs are charged when a game is created, and the prizes
    /// are paid only for first place.
    /// </summary>
    [System.Serializable]
    public class SpeedRaceDifficultyLevel
    {
        public int CostHard;
        public int CostSoft;
        public int PrizeHard;
        public int PrizeSoft;
    }

    [System.Serializable]
    public class RaceResults
    {
        public string playerName;
        public float totalTime;
        public int place;
        public bool isPlayer;
        /// <summary>
        /// isPlayer marks the local player's row; init creates playerResults with an empty name,
        /// zero time and place 0.
        /// </summary>
        public RaceResults(string name, float time, int plc,bool player)
        {
            playerName = name;
            totalTime = time;
            place = plc;
            isPlayer = player;
        }
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        // The mode's own modifier wins only when Override is true; otherwise the single-player
        // modifier is used.
        if (this.AiSpeedModifier.Override) { return this.AiSpeedModifier; }
        return GameManager.Instance.singlePlayer.AiModifier;
    }

    public void GenerateBotsToNextMatch()
    {
        botsInNextMatch.Clear();
        // Clears earlier picks so the four bots are distinct within this match only.
        this.choosenIdx.Clear();
        // Each of the four draws goes through GetRandomEnemyIndex, which gives up after 30
        // retries, so the four bots can still repeat when few enemies exist.
        for(byte i=0;i<4;i++)
            botsInNextMatch.Add(GetRandomEnemyIndex());
    }
}
