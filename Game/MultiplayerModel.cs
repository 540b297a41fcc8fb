/*
 * Runs a standard online race. loadLevel subscribes to the server's multiplayer game events and
 * asks matchmaking for a game of type 0, passing the selected ship's difficulty category and the
 * current track. When GameCreated arrives, the handlers detach, the race rules are reset and the
 * base load starts the scene. QuitFromLobby only detaches the handlers, and UserJoined keeps the
 * latest names list. The prize helpers scale fixed first and second prizes by a multiplier chosen
 * from the ship's difficulty category.
 */
using System;
using UnityEngine;

/// <summary>
/// Standard online race found through server matchmaking with game type 0.
/// </summary>
[Serializable]
public class MultiplayerModel : AModeModel
{
    public int PlayerStartingPosition;
    public int HardFirstPrize;
    public int SoftFirstPrize;
    public int HardSecondPrize;
    public int SoftSecondPrize;

    /// <summary>
    /// One of these three values is picked by GetDifficultyPrizeMultiplyer, and the same value
    /// scales both the hard and the soft prize.
    /// </summary>
    public float EasyPrizeMultiplayer;
    public float NormalPrizeMultiplayer;
    public float HardPrizeMultiplayer;

    public event EventHandler GameStarting;

    public MultiplayerTrackComponen[] trackComponents;
    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;
    /// <summary>
    /// This is replaced by each UserJoined event and stays null until the first one arrives.
    /// </summary>
    public string[] UserNames;
    
    protected virtual void OnGameStarting(EventArgs e)
    {
        EventHandler handler = GameStarting;
        if (handler != null) handler(this, e);
    }

    public override void init()
    {
        // One component is built per track, and index i matches the tracks array, so
        // CurrentTrackComponent can index it with currentTrack.
        trackComponents = new MultiplayerTrackComponen[GameManager.Instance.tracks.Length];
        for (int i = 0; i < trackComponents.Length; i++)
        {
            trackComponents[i] = new MultiplayerTrackComponen();
            trackComponents[i].trackIndex = i;
            trackComponents[i].init("MultiplayerMode");
        }
    }


    public override ATrackComponent CurrentTrackComponent
    {
        // Indexing a null array throws, so init must run before this is read, and currentTrack
        // must be within the tracks array.
        get { return trackComponents[currentTrack]; }
    }

    public override int getTrackComponentSize()
    {
        return trackComponents.Length;
    }

    #region loadlevel
    /// <summary>
    /// The handlers are attached before FindNewGame so a quick reply is not missed. Mode 0
    /// separates it from the destruction race.
    /// </summary>
    public override void loadLevel()
    {
        GameManager.Instance.singlePlayer.RestoreEnemies();

        GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.UserJoined += HandleUserJoined;
        // The three handlers stay attached until GameCreated or QuitFromLobby fires, and each of
        // those detaches all of them.
        GameManager.Instance.server.MultiplayerGame.FindNewGame((int)MultiplayerDifficulty, currentTrack, 0);
    }

    /// <summary>
    /// The race rules are reset so they set up fresh against this model before the base load starts
    /// the scene.
    /// </summary>
    private void HandleGameCreated(object sender, EventArgs e)
    {
        // Detaching first means a repeated GameCreated cannot reset the rules or start the load a
        // second time.
        UnregisterEvents();
        (RaceRules as MultiplayerRace).raceModel = this;
        (RaceRules as MultiplayerRace).ShipsRoot = null;
        (RaceRules as MultiplayerRace).WasInitialized = false;
        // Listeners see GameStarting after the race rules are reset and before the base load
        // begins.
        OnGameStarting(EventArgs.Empty);
        GA.API.Design.NewEvent("Multiplayer Race Started", CurentTrackIndex);
        base.loadLevel();
    }

    private void HandleQuitFromLobby(object sender, EventArgs e)
    {
        // Dropping all three handlers here lets a later loadLevel subscribe again without stacking
        // duplicates.
        UnregisterEvents();
    }

    private void HandleUserJoined(object sender, UserJoinedArgs e)
    {
        UserNames = e.Names;
    }

    private void UnregisterEvents()
    {
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.GameCreated -= HandleGameCreated;
        GameManager.Instance.server.MultiplayerGame.UserJoined -= HandleUserJoined;
    }
    #endregion

    /// <summary>
    /// hardPrize and softPrize stay zero here, so this adds nothing itself and the leaderboard gets
    /// 0. Payout comes from base.checkScore.
    /// </summary>
    public override void checkScore()
    {
        int place = RaceRules.Player.Stats.Place;
        int hardPrize = 0;
        int softPrize = 0;

        base.checkScore();
        GameManager.Instance.dummy.player.BigPoints += hardPrize;
        GameManager.Instance.dummy.player.SmallPoints += softPrize;
        LeaderboardManager.AddScore(softPrize);
        GA.API.Design.NewEvent(String.Format("Place Obtained In Multiplayer {0}", CurentTrackIndex), RaceRules.Player.Stats.Place);
    }

    /// <summary>
    /// Reports the points the player earned in the race; place is not used.
    /// </summary>
    public override int getRaceSoftPrize(int place)
    {
        int softPrize = RaceRules.Player.SmallPoints;

        return softPrize;
    }

    public void GetFirstPrize(out int hardPrize, out int softPrize)
    {
        float multiplayer = GetDifficultyPrizeMultiplyer();
        // For example, HardFirstPrize 20 with a multiplier of 0.75 gives 15, and SoftFirstPrize
        // 250 with 1.2 gives 300.
        hardPrize = Mathf.RoundToInt(HardFirstPrize * multiplayer);
        softPrize = Mathf.RoundToInt(SoftFirstPrize * multiplayer);
    }

    public void GetSecondPrize(out int hardPrize, out int softPrize)
    {
        float multiplayer = GetDifficultyPrizeMultiplyer();
        hardPrize = Mathf.RoundToInt(HardSecondPrize * multiplayer);
        softPrize = Mathf.RoundToInt(SoftSecondPrize * multiplayer);
    }

    float GetDifficultyPrizeMultiplyer()
    {
        // Any category other than EASY or HARD falls through to the normal multiplier.
        switch (MultiplayerDifficulty)
        {
            case ShipProfile.MULTIPAYER_DIFF_CATEGORY.EASY:
                return EasyPrizeMultiplayer;
            case ShipProfile.MULTIPAYER_DIFF_CATEGORY.HARD:
                return HardPrizeMultiplayer;
            default:
                return NormalPrizeMultiplayer;
        }
    }

    public ShipProfile.MULTIPAYER_DIFF_CATEGORY MultiplayerDifficulty
    {
        // The selected ship's profile is read on every call, so changing ships before the prize is
        // computed changes the multiplier.
        get { return GameManager.Instance.dummy.player.Selected.getShipProfile().multiplayerDiffCategory; }
    }

    public override void quit()//back
    {
        GameManager.Instance.server.MultiplayerGame.ExitGame();
        base.quit();
    }

    /// <summary>
    /// The inspector override wins over the shared single-player modifier.
    /// </summary>
    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        return AiSpeedModifier.Override ? AiSpeedModifier : GameManager.Instance.singlePlayer.AiModifier;
    }
}
