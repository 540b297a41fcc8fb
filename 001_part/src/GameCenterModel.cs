using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game mode for invite-based matches set up through Game Center (iOS), then raced over the game
/// server's multiplayer game. Twin of GooglePlayModel. No Game Center player is signed in here, so a
/// search is cancelled at once.
/// </summary>
public class GameCenterModel : AModeModel
{
    public int HardFirstPrize;
    public int SoftFirstPrize;
    public int HardSecondPrize;
    public int SoftSecondPrize;

    public float EasyPrizeMultiplayer;
    public float NormalPrizeMultiplayer;
    public float HardPrizeMultiplayer;

    public event EventHandler GameStarting;
    public event EventHandler FindGameCancelled;
    public event EventHandler FindGameFinished;

    public event Action CannotReasumeServerConection;

    public MultiplayerTrackComponen[] trackComponents;

    /// <summary>
    /// Game Center ids of the match's players, once a match was found.
    /// </summary>
    public List<string> UserNames;
    public bool WasInvited;
    public bool AutostartGame { get; set; }

    /// <summary>
    /// Whether a Game Center player is signed in: there is no Game Center on this platform.
    /// </summary>
    public bool PlayerAuthenticated
    {
        get { return false; }
    }

    protected virtual void OnGameStarting(EventArgs e)
    {
        var handler = GameStarting;
        if (handler != null) handler(this, e);
    }

    protected virtual void OnFindGameCanceled(EventArgs e)
    {
        EventHandler handler = FindGameCancelled;
        if (handler != null) handler(this, e);
    }

    /// <summary>
    /// The signed-in player's alias, empty when none is.
    /// </summary>
    public string GetGameCenterAlias()
    {
        return string.Empty;
    }

    private string GetGameCenterId()
    {
        return string.Empty;
    }

    /// <summary>
    /// Matchmaking needs a signed-in Game Center player; without one the search is cancelled.
    /// </summary>
    public IEnumerator FindGame(int track)
    {
        if (!PlayerAuthenticated)
            OnFindGameCanceled(EventArgs.Empty);
        yield break;
    }

    /// <summary>
    /// Builds one component per track, indexed to match the tracks array.
    /// </summary>
    public override void init()
    {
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
        get { return trackComponents[currentTrack]; }
    }

    public override int getTrackComponentSize()
    {
        return trackComponents.Length;
    }

    #region loadlevel
    /// <summary>
    /// Joins the server game of the match's players; the handlers are attached before the request.
    /// </summary>
    public override void loadLevel()
    {
        GameManager.Instance.singlePlayer.RestoreEnemies();

        GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.CreateNewGameCenterGame(UserNames.ToArray(), CurentTrackIndex);
    }

    private void HandleGameCreated(object sender, EventArgs e)
    {
        UnregisterEvents();
        (RaceRules as MultiplayerRace).ShipsRoot = null;
        (RaceRules as MultiplayerRace).WasInitialized = false;
        OnGameStarting(EventArgs.Empty);
        GA.API.Design.NewEvent("GameCenter Race Started", CurentTrackIndex);
        base.loadLevel();
    }

    private void HandleQuitFromLobby(object sender, EventArgs e)
    {
        UnregisterEvents();
    }

    private void UnregisterEvents()
    {
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.GameCreated -= HandleGameCreated;
    }
    #endregion

    /// <summary>
    /// Only first and second place pay.
    /// </summary>
    public override void checkScore()
    {
        int place = RaceRules.Player.Stats.Place;
        int hardPrize = 0;
        int softPrize = 0;
        if (place == 1)
        {
            GetFirstPrize(out hardPrize, out softPrize);
        }
        else if (place == 2)
        {
            GetSecondPrize(out hardPrize, out softPrize);
        }
        GameManager.Instance.server.MultiplayerGame.ExitGame();
        GameManager.Instance.dummy.player.BigPoints += hardPrize;
        GameManager.Instance.dummy.player.SmallPoints += softPrize;
        LeaderboardManager.AddScore(softPrize);

        GA.API.Design.NewEvent(String.Format("Place Obtained In GameCenter {0}", CurentTrackIndex), place);
    }

    public void GetFirstPrize(out int hardPrize, out int softPrize)
    {
        float multiplayer = GetDifficultyPrizeMultiplyer();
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
        get { return GameManager.Instance.dummy.player.Selected.getShipProfile().multiplayerDiffCategory; }
    }

    public override void quit()
    {
        GameManager.Instance.server.MultiplayerGame.ExitGame();
        base.quit();
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier() { return null; }

    /// <summary>
    /// The track of the match the player was invited to; a one-shot handler.
    /// </summary>
    public void CheckLevel(Action<int> callback)
    {
        Action<int> levelChcked = null;
        levelChcked = level =>
            {
                GameManager.Instance.server.MultiplayerGame.GameCenterGameLevelChecked -= levelChcked;
                callback(level);
            };
        GameManager.Instance.server.MultiplayerGame.GameCenterGameLevelChecked += levelChcked;
        GameManager.Instance.server.MultiplayerGame.CheckLevel(GetGameCenterId());
    }
}
