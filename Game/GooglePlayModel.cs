/*
 * Runs a Google Play multiplayer race from invitation to prize payout. FindGame subscribes to the
 * plug-in's room callbacks and shows the invite screen. MatchFound, MathmakingFailed or
 * MatchmakingCancelled then unsubscribe those callbacks; if the game server has dropped, they
 * first reconnect and fast-login, and only then raise FindGameFinished or FindGameCancelled.
 * loadLevel asks the server to create a game for the stored participant ids, HandleGameCreated
 * leaves the Google Play room and starts the race, and checkScore pays out by place scaled by the
 * selected ship's difficulty. ConnectionRestored and CannotReasumeServerConection act as one-shot
 * events shared by the reconnect path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class GooglePlayModel : AModeModel
{
    public int PlayerStartingPosition;
    /// <summary>
    /// First and second prize amounts in two currencies: checkScore adds the hard amount to
    /// BigPoints and the soft amount to SmallPoints, each scaled by the difficulty multiplier.
    /// </summary>
    public int HardFirstPrize;
    public int SoftFirstPrize;
    public int HardSecondPrize;
    public int SoftSecondPrize;

    /// <summary>
    /// Prize multipliers picked by GetDifficultyPrizeMultiplyer from the selected ship's
    /// multiplayer category; any category other than EASY or HARD uses the normal one.
    /// </summary>
    public float EasyPrizeMultiplayer;
    public float NormalPrizeMultiplayer;
    public float HardPrizeMultiplayer;

    public event EventHandler GameStarting;
    public event Action ConnectionRestored;
    public event EventHandler FindGameCancelled;
    public event EventHandler FindGameFinished;

    /// <summary>
    /// Raised when a reconnect after matchmaking fails, at either the server connect or the fast
    /// login; set back to null after each attempt together with ConnectionRestored.
    /// </summary>
    public event Action CannotReasumeServerConection;

    public MultiplayerTrackComponen[] trackComponents;
    public event Action<string, bool, Texture2D> PlayerDataLoadedEvent;
    public bool IsPlayerAuthenticated
    {
        get
        {
            // Returns false when there is no Google Play service or it is switched off, so callers
            // need no null check of their own.
            if (GameManager.Instance.GooglePlay != null &&
	            GameManager.Instance.GooglePlay.UseGooglePlay)
	        {
	            return GameManager.Instance.GooglePlay.IsAuthenticated;
	        }
            return false;
        }
    }
	/// <summary>
	/// Participant ids of the last matched room, sent to the server by loadLevel; null until
	/// MatchFound runs, and loadLevel then throws on ToArray.
	/// </summary>
	public List<string> UserNames;
	/// <summary>
	/// Room id stored by MatchFound and left in HandleGameCreated once the server game exists.
	/// </summary>
	string _roomId;
    public bool WasInvited;
    public bool AutostartGame { get; set; }

    /// <summary>
    /// The local player's name from before the Google Play alias replaced it, put back on logout.
    /// </summary>
    string _originalPlayerName;

    protected virtual void OnPlayerDataLoadedEvent(string arg1, bool arg2, Texture2D arg3)
    {
        // The delegate is copied to a local first, so a handler removed between the null check and
        // the call can't make the call throw.
        var handler = PlayerDataLoadedEvent;
        if (handler != null) handler(arg1, arg2, arg3);
    }

    protected virtual void OnConnectionRestored()
    {
        var handler = ConnectionRestored;
        if (handler != null) handler();
    }

    protected virtual void OnGameStarting(EventArgs e)
    {
        var handler = GameStarting;
        if (handler != null) handler(this, e);
    }

    protected virtual void OnCannotReasumeServerConection()
    {
        var handler = CannotReasumeServerConection;
        if (handler != null) handler();
    }

    protected virtual void OnFindGameCanceled(EventArgs e)
    {
        EventHandler handler = FindGameCancelled;
        if (handler != null) handler(this, e);
    }

    protected virtual void OnFindGameFinished(EventArgs e)
    {
        EventHandler handler = FindGameFinished;
        if (handler != null) handler(this, e);
    }

    public string GetGooglePlayAlias()
    {
        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay)
        {
            return GameManager.Instance.GooglePlay.PlayerAlias;
        }

        return string.Empty;
    }

    public string GetGooglePlayId()
	{
        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay)
        {
            return GameManager.Instance.GooglePlay.PlayerId;
        }

        return string.Empty;
	}

    #region player authentication
    public void Authenticate()
    {
    }

    void PlayerAthenticated(string responce)
    {
        // The old name is saved before it is overwritten, so HandleplayerLoggedOut can restore it.
        _originalPlayerName = GameManager.Instance.dummy.name;
        GameManager.Instance.dummy.name = GetGooglePlayAlias();
    }

    void HandleplayerLoggedOut(string responce)
    {
        GameManager.Instance.dummy.name = _originalPlayerName;
    }
    #endregion
    void MatchFound(string response)
	{
        // Removes all three plug-in callbacks, so only the first room result after a FindGame call
        // is handled.
        UnsubscribeEvents();
        // Parses the plug-in's JSON response into a RoomInfo and keeps its participants and room
        // id for loadLevel and HandleGameCreated.
        RoomInfo roomInfo = JsonMapper.ToObject<RoomInfo>(response);
	    UserNames = roomInfo.participantIds;
	    _roomId = roomInfo.roomId;
		if (GameManager.Instance.server.IsConnected)
		{
				OnFindGameFinished(EventArgs.Empty);
		}
		else
		{
			// The server is down: listen for the connect outcome, queue a one-shot
			// ConnectionRestored handler that finishes the search, then connect. On success the
			// path runs HandleReconnected, then FastLogin, then ConnectionRestored; on a
			// disconnect HandleDisconnected raises CannotReasumeServerConection instead.
			GameManager.Instance.server.Connected+=HandleReconnected;
			GameManager.Instance.server.Disconnected+=HandleDisconnected;
				ConnectionRestored += () => 
				{OnFindGameFinished(EventArgs.Empty);
					// Setting both events to null drops every subscriber, outside ones included,
					// so listeners must subscribe again for each reconnect attempt.
					CannotReasumeServerConection = null;
					ConnectionRestored = null;				
				};
				GameManager.Instance.server.Connect();
		}
	}

	void HandleReconnected(object sender, EventArgs e)
	{
		// Detaches both connection handlers so a later connect or disconnect does not rerun this
		// path, then logs in again.
		GameManager.Instance.server.Connected -= HandleReconnected;
		GameManager.Instance.server.Disconnected -= HandleDisconnected;
		FastLogin();
    }

	private void HandleDisconnected(object sender, EventArgs e)
	{
		GameManager.Instance.server.Connected -= HandleReconnected;
		GameManager.Instance.server.Disconnected -= HandleDisconnected;

        // Failure is reported before the events are cleared, so current subscribers still receive
        // it.
        OnCannotReasumeServerConection();

        CannotReasumeServerConection = null;
        ConnectionRestored = null;
    }

    void FastLogin()
    {
        // Both handlers start as null so each lambda can remove itself and the other; only the
        // first login result is acted on.
        EventHandler notReconnected = null;
        EventHandler connected = null;
        notReconnected = (sender, e) =>
        {
            GameManager.Instance.server.User.LoginSuccessful -= connected;
            GameManager.Instance.server.User.LoginUnsuccessful -= notReconnected;

            OnCannotReasumeServerConection();

            CannotReasumeServerConection = null;
            ConnectionRestored = null;
        };
        connected = (sender, e) =>
        {
            GameManager.Instance.server.User.LoginSuccessful -= connected;
            GameManager.Instance.server.User.LoginUnsuccessful -= notReconnected;

            OnConnectionRestored();

            CannotReasumeServerConection = null;
            ConnectionRestored = null;
        };

        GameManager.Instance.server.User.LoginSuccessful += connected;
        GameManager.Instance.server.User.LoginUnsuccessful += notReconnected;

        GameManager.Instance.server.User.FastLogin();
    }

	private void MathmakingFailed(string reason)
	{
        UnsubscribeEvents();
		// Same reconnect flow as MatchFound, but it ends in FindGameCancelled instead of
		// FindGameFinished.
		if (GameManager.Instance.server.IsConnected)
		{
				OnFindGameCanceled(EventArgs.Empty);
		}
		else
		{
				GameManager.Instance.server.Connected+=HandleReconnected;
				GameManager.Instance.server.Disconnected+=HandleDisconnected;
				ConnectionRestored += () => 
				{OnFindGameCanceled(EventArgs.Empty);
					CannotReasumeServerConection = null;
					ConnectionRestored = null;				
				};
				GameManager.Instance.server.Connect();
		}
	}

    private void MatchmakingCancelled()
    {

        // A cancelled invitation is handled exactly like a failed match: the search is reported
        // cancelled, after a reconnect if one is needed.
        UnsubscribeEvents();
        if (GameManager.Instance.server.IsConnected)
        {
            OnFindGameCanceled(EventArgs.Empty);
        }
        else
        {
                        GameManager.Instance.server.Connected+=HandleReconnected;
                        GameManager.Instance.server.Disconnected+=HandleDisconnected;
            ConnectionRestored += () => 
            {OnFindGameCanceled(EventArgs.Empty);
                CannotReasumeServerConection = null;
                ConnectionRestored = null;				
            };
            GameManager.Instance.server.Connect();
        }
    }
	
	/// <summary>
	/// Opens the invite screen with the bounds 1 and 3; the result comes back later through the
	/// match callbacks, subscribed to the plug-in's room results.
	/// </summary>
	public IEnumerator FindGame(int track)
	{
	    Debug.Log("show invite players");
	    GPGSUnityPlugin.RoomConnected += MatchFound;
	    GPGSUnityPlugin.RoomConnectionFailed += MathmakingFailed;
	    GPGSUnityPlugin.InvitationCancelled += MatchmakingCancelled;
	    GPGSUnityPlugin.ShowInvitePlayers(1, 3);
        // There is nothing to wait for: the coroutine ends at once and the outcome arrives through
        // the subscribed callbacks.
        yield break;
    }

    void UnsubscribeEvents()
	{
	    GPGSUnityPlugin.RoomConnected -= MatchFound;
	    GPGSUnityPlugin.RoomConnectionFailed -= MathmakingFailed;
	    GPGSUnityPlugin.InvitationCancelled -= MatchmakingCancelled;
    }

    public override void init()
    {
        // Creates one component per track in GameManager.tracks, indexed by position;
        // CurrentTrackComponent and getTrackComponentSize depend on this having run.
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
	public override void loadLevel()
	{
		GameManager.Instance.singlePlayer.RestoreEnemies();

        GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.UserJoined += HandleUserJoined;
        // Passes the participant ids from MatchFound and the current track index; the race itself
        // starts only in HandleGameCreated.
        GameManager.Instance.server.MultiplayerGame.CreateNewGameCenterGame(UserNames.ToArray(), CurentTrackIndex);
	}

    private void HandleGameCreated(object sender, EventArgs e)
    {
        // Unhooks the lobby events so this runs once per loadLevel. It then resets the
        // MultiplayerRace's ShipsRoot and initialized flag, notifies listeners, leaves the Google
        // Play room and hands over to the base load. If RaceRules is not a MultiplayerRace, the
        // casts give null and throw.
        UnregisterEvents();
        (RaceRules as MultiplayerRace).ShipsRoot = null;
        (RaceRules as MultiplayerRace).WasInitialized = false;
        OnGameStarting(EventArgs.Empty);
        GA.API.Design.NewEvent("GameCenter Race Started", CurentTrackIndex);
		GPGSUnityPlugin.LeaveRoom(_roomId);
        base.loadLevel();
    }

    private void HandleQuitFromLobby(object sender, EventArgs e)
    {
        UnregisterEvents();
    }

    private void HandleUserJoined(object sender, UserJoinedArgs e)
    {
        Debug.Log(e.Names);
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
        // Only places 1 and 2 pay; any other place leaves both prizes at 0, but ExitGame, the
        // score and the analytics event still run.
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
		
        GA.API.Design.NewEvent(String.Format("Place Obtained In GameCenter {0}", CurentTrackIndex), RaceRules.Player.Stats.Place);
    }

    public void GetFirstPrize(out int hardPrize, out int softPrize)
    {
        float multiplayer = GetDifficultyPrizeMultiplyer();
        // Example: HardFirstPrize 5 and SoftFirstPrize 100 at multiplier 1.5 give 7.5 and 150.
        // Mathf.RoundToInt sends a .5 to the even integer, so the hard prize is 8, while 3 × 1.5 =
        // 4.5 would round to 4.
        hardPrize = Mathf.RoundToInt(HardFirstPrize*multiplayer);
        softPrize = Mathf.RoundToInt(SoftFirstPrize*multiplayer);
    }

    public void GetSecondPrize(out int hardPrize, out int softPrize)
    {
        float multiplayer = GetDifficultyPrizeMultiplyer();
        hardPrize = Mathf.RoundToInt(HardSecondPrize*multiplayer);
        softPrize = Mathf.RoundToInt(SoftSecondPrize*multiplayer);
    }

    float GetDifficultyPrizeMultiplyer()
    {
        // EASY and HARD map to their own multipliers; every other category value falls to the
        // normal one.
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

    /// <summary>
    /// This mode has no AI speed modifier; callers get null.
    /// </summary>
    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier() { return null; }

    public void CheckLevel(Action<int> callback)
    {
        // Starts as null so the lambda can unsubscribe itself, and the callback gets only the
        // first level result. The id sent is empty when Google Play is not in use.
        Action<int> levelChcked = null;
        levelChcked = level =>
            {
                GameManager.Instance.server.MultiplayerGame.GameCenterGameLevelChecked -= levelChcked;
                callback(level);
            };
        GameManager.Instance.server.MultiplayerGame.GameCenterGameLevelChecked += levelChcked;
        GameManager.Instance.server.MultiplayerGame.CheckLevel(GetGooglePlayId());
    }

    public void LoadPlayerPhoto(string playerGamecenterId)
    {
    }
}
