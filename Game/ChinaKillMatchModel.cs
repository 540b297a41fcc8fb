/*
 * Runs an online destruction race: init builds one ChinaKillTrackComponent per GameManager track
 * plus empty result holders. loadLevel subscribes to the multiplayer server's lobby events and
 * asks it to find a game; when GameCreated fires, the entry cost may be charged, the subscriptions
 * are dropped, the MultiplayerDestructionRace rules are reset, GameStarting is raised and the
 * level loads. QuitFromLobby only drops the subscriptions, and UserJoined keeps the latest name
 * list. After the race, checkScore pays prizes by deploy type and records the track just played.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// online deathmatch model
/// </summary>
[System.Serializable]
public class ChinaKillMatchModel : AModeModel
{
    public KillRaceDifficultyLevel[] difficulty;
    public ChinaKillTrackComponent[] trackComponents;
    [HideInInspector]
    public string[] UserNames;
    public List<RaceResultsK> results;
    public RaceResultsK playerResults;
    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;
    [HideInInspector]
    public int lastRaceTrackId=-1;
    [HideInInspector]
    public string lastRaceTrack=string.Empty;
    [HideInInspector]
    public bool wasSend=true;


    int difficultLevel;

    /// <summary>
    /// Values at or above difficulty.Length are ignored, keeping the previous level.
    /// </summary>
    public int DifficultLevel
    {
        get
        {
            return difficultLevel;
        }
        set
        {
            if (value < difficulty.Length)
                difficultLevel = value;
        }
    }
    //bots 
    public List<int> botsInNextMatch = new List<int>();

    public event EventHandler GameStarting;
    protected virtual void OnGameStarting(EventArgs e)
    {
        EventHandler handler = GameStarting;
        if (handler != null)
        {
            handler(this, e);
        }
    }

    public override void init()
    {
        this.trackComponents = new ChinaKillTrackComponent[GameManager.Instance.tracks.Length];
        for (int i = 0; i < this.trackComponents.Length; i++)
        {
            this.trackComponents[i] = new ChinaKillTrackComponent();
            this.trackComponents[i].trackIndex = i;
            this.trackComponents[i].init("MultiplayerDestructMode");
        }
       
            // Results start empty; the player's own entry has no name, zero frags and place 0.
            results = new List<RaceResultsK>();
            playerResults = new RaceResultsK(string.Empty, 0,0,true);

        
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
        // The three subscriptions stay until GameCreated or QuitFromLobby fires and calls
        // UnregisterEvents; the request carries the chosen difficulty and current track index.
        GameManager.Instance.singlePlayer.RestoreEnemies();
        GameManager.Instance.server.MultiplayerGame.GameCreated += new EventHandler(HandleGameCreated);
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby += new EventHandler(HandleQuitFromLobby);
        GameManager.Instance.server.MultiplayerGame.UserJoined += new EventHandler<UserJoinedArgs>(HandleUserJoined);
            GameManager.Instance.server.MultiplayerGame.FindNewGame(DifficultLevel, currentTrack, 1);
       

       

    }

    void HandleGameCreated(object sender, EventArgs e)
    {
        // Clearing bonusGiven here lets checkScore pay the first-place bonus once for this new
        // game.
        this.bonusGiven = false;
        if (GameManager.Instance.GameDeployType == GameType.China)
        {
            // Entry cost is only taken in the China deploy type, and only once a game actually
            // exists.
            GameManager.Instance.dummy.player.BigPoints -= this.GetDifficultyCost(true);
            GameManager.Instance.dummy.player.SmallPoints -= this.GetDifficultyCost(false);
        }

        // Dropping the subscriptions now means later lobby events will not run these handlers
        // again until loadLevel subscribes anew.
        this.UnregisterEvents();

     
        ((MultiplayerDestructionRace)this.RaceRules).raceModel = this;
        ((MultiplayerDestructionRace)this.RaceRules).ShipsRoot = null;
        ((MultiplayerDestructionRace)this.RaceRules).WasInitialized = false;
            // GameStarting is raised only after the race rules point back to this model and their
            // ship root and initialised flag are reset.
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
        this.UserNames = e.Names;

    }

    private void UnregisterEvents()
    {
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= this.HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.GameCreated -= this.HandleGameCreated;
        GameManager.Instance.server.MultiplayerGame.UserJoined -= this.HandleUserJoined;
    }

    public override int getRaceHardPrize(int place)
    {
        // Outside the China deploy type, and for any place but first, no diamonds are paid.
        if (GameManager.Instance.GameDeployType == GameType.China && place == 1) return GetDifficultyPrize(true);
        return 0;
    }

    public override int getRaceSoftPrize(int place)
    {
        if (GameManager.Instance.GameDeployType == GameType.China && place == 1) return GetDifficultyPrize(false);
        return 0;
    }

    public override void checkScore()
    {
       
        if (GameManager.Instance.GameDeployType == GameType.China)
        {
            // bonusGiven stops a repeated checkScore in the same game from paying the first-place
            // prize twice; other places get nothing.
            if (!bonusGiven && this.RaceRules.Player.Stats.Place == 1)
            {
                int hardPrize = GetDifficultyPrize(true);
                int softPrize = GetDifficultyPrize(false);
                GameManager.Instance.dummy.player.BigPoints += hardPrize;
                GameManager.Instance.dummy.player.SmallPoints += softPrize;
                bonusGiven = true;
            }

            GA.API.Design.NewEvent(string.Format("Place Obtained In Destruction Race {0} {1}", this.CurentTrackIndex, this.MultiplayerDifficulty), this.RaceRules.Player.Stats.Place);
        }
        else
        {
            // Outside China both prize overrides return 0, so base.checkScore only submits the
            // player's race points to the leaderboard and runs the component's checkScore; the
            // best rank is then lowered if this place beats it.
            base.checkScore();
            this.SetBestPlace(this.RaceRules.Player.Stats.Place);

            GA.API.Design.NewEvent(string.Format("Place Obtained In Destruction Race {0} {1}", this.CurentTrackIndex, this.MultiplayerDifficulty), this.RaceRules.Player.Stats.Place);
        }

        // Set after either branch, so lastRaceTrack and lastRaceTrackId always match the most
        // recently scored race.
        lastRaceTrack = this.CurrentTrack.TrackDisplayedName;
        lastRaceTrackId = this.CurentTrackIndex;
    }




    private int GetDifficultyPrize(bool diamonds)
    {
        // Levels 0 and 2 read their own entries; any other level, such as 1 or 3, reads entry 1.
        // So difficulty needs at least two entries, and three if level 2 can be set. Example:
        // level 2 with PrizeHard 5 gives 5 diamonds.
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

    public int GetDifficultyCost(bool diamonds)
    {
        // Same level-to-entry mapping as GetDifficultyPrize, returning the entry cost instead.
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
            // Reports EASY in every case, so the analytics events in checkScore always carry that
            // category.
            return ShipProfile.MULTIPAYER_DIFF_CATEGORY.EASY;
        }
    }

    /// <summary>
    /// Close current mode and load menu.
    /// </summary>
    public override void quit()
    {
        // The server game is exited before the base class loads the menu.
        GameManager.Instance.server.MultiplayerGame.ExitGame();
        base.quit();
    }

    [System.Serializable]
    public class KillRaceDifficultyLevel
    {
        public int CostHard;
        public int CostSoft;
        public int PrizeHard;
        public int PrizeSoft;
    }

    [System.Serializable]
    public class RaceResultsK
    {
        public string playerName;
        public bool isPlayer;
        public int frags;
        public int place;
        public RaceResultsK(string name,int frag,int plc,bool player)
        {
            playerName = name;
            frags = frag;
            place = plc;
            isPlayer = player;
        }
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        if (this.AiSpeedModifier.Override) { return this.AiSpeedModifier; }
        return GameManager.Instance.singlePlayer.AiModifier;
    }

    public void GenerateBotsToNextMatch()
    {
        // Both lists are cleared so the duplicate check in GetRandomEnemyIndex only sees this
        // match's picks. Each of the four picks retries at most 30 times, so duplicates can still
        // occur, and must occur with fewer than four enemies.
        botsInNextMatch.Clear();
        this.choosenIdx.Clear();
        for (byte i = 0; i < 4; i++)
            botsInNextMatch.Add(GetRandomEnemyIndex());
    }
}
