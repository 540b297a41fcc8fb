/*
 * Runs a multiplayer destruction race found through server matchmaking. loadLevel subscribes to
 * the server's lobby events and asks it to find a game for the selected ship's difficulty and the
 * current track. HandleGameCreated then unhooks those events, links the MultiplayerDestructionRace
 * rules to this model and loads the level, while HandleUserJoined keeps the latest player names.
 * Prizes are soft currency only, scaled by the difficulty multiplier, and getRaceSoftPrize
 * computes the same amounts that checkScore pays.
 */
using System;
using UnityEngine;

[Serializable]
public class MultiDestructionRaceModel : AModeModel
{
    public int SoftFirstPrize;
    public int SoftSecondPrize;

    public float EasyPrizeMultiplayer;
    public float NormalPrizeMultiplayer;
    public float HardPrizeMultiplayer;

    public event EventHandler GameStarting;
    public ChinaKillTrackComponent[] trackComponents;
 
    /// <summary>
    /// Used by GetAiSpeedModifier when its Override flag is set; otherwise the single-player
    /// modifier applies.
    /// </summary>
    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;
    /// <summary>
    /// Names from the latest UserJoined event, replaced each time rather than merged.
    /// </summary>
    [HideInInspector]
    public string[] UserNames;
    protected virtual void OnGameStarting(EventArgs e)
    {
        EventHandler handler = GameStarting;
        if (handler != null) handler(this, e);
    }

    public override void init()
    {
        // Creates one component per track, indexed by position, each initialised with the
        // destruct-mode key.
        trackComponents = new ChinaKillTrackComponent[GameManager.Instance.tracks.Length];
        for (int i = 0; i < trackComponents.Length; i++)
        {
            trackComponents[i] = new ChinaKillTrackComponent();
            trackComponents[i].trackIndex = i;
            trackComponents[i].init("MultiplayerDestructMode");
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
    public override void loadLevel()
    {
        GameManager.Instance.singlePlayer.RestoreEnemies();

        GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.UserJoined += HandleUserJoined;
        // The difficulty is sent as the enum's integer value, together with the current track
        // index.
        GameManager.Instance.server.MultiplayerGame.FindNewGame((int)MultiplayerDifficulty, currentTrack, 1);
    }

    private void HandleGameCreated(object sender, EventArgs e)
    {
        // Unhooks the lobby events, points the destruction race at this model and resets its
        // ShipsRoot and initialized flag, all before listeners hear GameStarting and the base load
        // runs. A RaceRules of another type makes the casts null and throw.
        UnregisterEvents();
        (RaceRules as MultiplayerDestructionRace).raceModel = this;
        (RaceRules as MultiplayerDestructionRace).ShipsRoot = null;
        (RaceRules as MultiplayerDestructionRace).WasInitialized = false;
        OnGameStarting(EventArgs.Empty);
        GA.API.Design.NewEvent("Multiplayer Race Started", CurentTrackIndex);
        base.loadLevel();
    }

    private void HandleQuitFromLobby(object sender, EventArgs e)
    {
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
  
    public override void checkScore()
    {
        int place = RaceRules.Player.Stats.Place;
        int hardPrize = 0;
        int softPrize = 0;
        // Places 1 and 2 pay and other places pay 0; hardPrize is always 0 in this mode, so
        // BigPoints never changes.
        if (place == 1)
        {
            GetFirstPrize(out hardPrize, out softPrize);
        }
        else if (place == 2)
        {
            GetSecondPrize(out hardPrize, out softPrize);
        }
        GameManager.Instance.dummy.player.BigPoints += hardPrize;
        GameManager.Instance.dummy.player.SmallPoints += softPrize;
        LeaderboardManager.AddScore(softPrize);
        GA.API.Design.NewEvent(String.Format("Place Obtained In Multiplayer {0}", CurentTrackIndex), RaceRules.Player.Stats.Place);
    }

    public override int getRaceSoftPrize(int place)
    {
        int hardPrize = 0;
        int softPrize = 0;
        // Uses the same place rules as checkScore but pays nothing: place 1 with SoftFirstPrize
        // 200 at multiplier 0.5 returns 100, and place 3 returns 0.
        if (place == 1)
        {
            GetFirstPrize(out hardPrize, out softPrize);
        }
        else if (place == 2)
        {
            GetSecondPrize(out hardPrize, out softPrize);
        }
       
        return softPrize;
    }

    public void GetFirstPrize(out int hardPrize, out int softPrize)
    {
        float multiplier = GetDifficultyPrizeMultiplyer();
        hardPrize = 0;
        // Example: SoftFirstPrize 25 at multiplier 1.5 is 37.5, which Mathf.RoundToInt rounds to
        // the even 38.
        softPrize = Mathf.RoundToInt(SoftFirstPrize * multiplier);
    }

    public void GetSecondPrize(out int hardPrize, out int softPrize)
    {
        float multiplier = GetDifficultyPrizeMultiplyer();
        hardPrize = 0;
        softPrize = Mathf.RoundToInt(SoftSecondPrize * multiplier);
    }

    float GetDifficultyPrizeMultiplyer()
    {
        // EASY and HARD have their own multipliers; any other category uses the normal one.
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

    public override void quit()//back
    {
        // Leaves the server game before the base quit runs.
        GameManager.Instance.server.MultiplayerGame.ExitGame();
        base.quit();
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        return AiSpeedModifier.Override ? AiSpeedModifier : GameManager.Instance.singlePlayer.AiModifier;
    }
}
