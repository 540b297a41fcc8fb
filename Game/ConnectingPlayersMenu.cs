/*
 * Runs the multiplayer lobby screen. Show opens it for the mode in gameType, blocks other input,
 * subscribes to the server lobby events and to that mode's GameStarting, and starts a one-second
 * ticker. Server events then rebuild the numbered player list, toggle the Ready button, store the
 * server's track choice in the mode controller, show the server counter and decide whether Quick
 * Join is offered. AddPlayer and ClearPlayers share _connectedPlayers, _names and the spawned
 * rows, and the ticker adds queued bot names to the same list. Leaving through the Interceptor
 * button, or the mode starting its game, removes the handlers that Show added.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ConnectingPlayersMenu : MonoBehaviour 
{
    /// <summary>
    /// Picks the mode controller under GameManager.Instance.multiplayer that receives the
    /// GameStarting handler and track indices: race uses multiplayer, destruction uses
    /// destructionM, killRace uses killMatch and chinaRace uses speedMatch. Bot names are shown
    /// only for chinaRace and killRace.
    /// </summary>
    public enum multGameType
    {
        race,
        destruction,
        chinaRace,
        killRace,
    }
    public multGameType gameType;

    public int waitForConnectingPlayers = 30;
    /// <summary>
    /// Localization key of the confirmation popup shown when leaving the lobby.
    /// </summary>
    public string exitQueueMsg = "exitQueue";


    public UILabel TimeLeftLabel;
	public MultiplayerPlayerName multiplayerPlayerNamePrefab;
	public UIGrid PlayersGrid;
	public UILabel ConnectedPlayersLabel;
	
	public PopupWindow PopupWindow;
	public HUDButton Interceptor;
	public HUDButton QuickJoinBtn;

	/// <summary>
	/// The first two keys label the Ready button; the last two are appended to each player row as
	/// that player's state.
	/// </summary>
	public string readyButtonKey = "multiplayerReady";
    public string waitButtonKey = "multiplayerWait";
    public string readyToPlayKey = "lobbyReadyToPlay";
    public string waitingToPlayKey = "lobbyWaintingToPlay";

    public HUDButton MultiplayerReady;

    /// <summary>
    /// Local ready flag. The Ready button flips it and sends it to the server; it is reset to false
    /// on Show and whenever fewer than two players are listed.
    /// </summary>
    bool isReady;
	
	/// <summary>
	/// Rows spawned by AddPlayer, kept so that ClearPlayers can destroy them.
	/// </summary>
	private List<GameObject> PlayerNameLabelList = new List<GameObject>();
	
	/// <summary>
	/// Real time of the last close through the Interceptor popup, which Show compares against.
	/// </summary>
	private float timeWhenClosed;
	
    /// <summary>
    /// Key bindings to block and objects to hide while the lobby is open; Block and Unblock skip
    /// null entries.
    /// </summary>
    public UIButtonKeyBinding[] toBlock = new UIButtonKeyBinding[0];
    public GameObject[] toDeactivate = new GameObject[0];


    public void Start()
	{
		timeWhenClosed = 0;
		// Leaving asks for confirmation first. The first callback quits the server lobby, hides
		// and deactivates this screen, detaches the event handlers, restores the blocked input and
		// stamps the close time. The second callback is empty, so the lobby stays open.
		Interceptor.OnButtonUp += () => {
			PopupWindow.ShowLocalizedPopup(() => {
				GameManager.Instance.server.MultiplayerGame.QuitLobby();
				RuntimeUtils.TweenHierarchy(gameObject, false, 0);
				this.UsubscribeEvents();
				gameObject.SetActive(false);
				Unblock();
				timeWhenClosed = Time.realtimeSinceStartup;
			}, () => {
			}, exitQueueMsg);
		};

        QuickJoinBtn.OnButtonUp += () =>
        {
            // Sends the index of every locally unlocked track; for example, with tracks 0, 1 and 3
            // unlocked out of five it sends [0, 1, 3].
            var tracks = new List<int>();
            for (int i = 0; i < GameManager.Instance.tracks.Length; i++)
            {
                if (GameManager.Instance.tracks[i].isUnlocked) 
                    tracks.Add(i);
            }
            GameManager.Instance.server.MultiplayerGame.QuickJoinGame(tracks.ToArray());
        };

        MultiplayerReady.OnButtonUp += () => {
            // While ready, the button shows the wait text, so pressing it again goes back to
            // waiting; each press sends the new state to the server.
            isReady = !isReady;
            MultiplayerReady.label.text = isReady ? LanguageManager.Instance.getValue(waitButtonKey) : LanguageManager.Instance.getValue(readyButtonKey);
            GameManager.Instance.server.MultiplayerGame.ChangeReadyState(isReady);
        };
        isReady = false;
        // The Ready button starts hidden and appears only once HandleUserJoined sees two or more
        // names.
        MultiplayerReady.gameObject.SetActive(false);

        //Ustawianie czcionki
        TimeLeftLabel.font = LanguageManager.Instance.GetFont();
        ConnectedPlayersLabel.font = LanguageManager.Instance.GetFont();
    }

    public bool Show()
    {
        Debug.Log ("Show");
        // A Show that arrives within 0.01 s of a close is refused and returns false, and the race
        // and destruction menus then skip loading the level.
        if ((Time.realtimeSinceStartup - timeWhenClosed) < 0.01f)
            return false;

        gameObject.SetActive(true);
        Block();
        // Only the controller matching gameType gets the GameStarting handler, and
        // UsubscribeEvents removes it from the controller gameType picks at that time, so gameType
        // has to stay the same while the lobby is open.
        if (gameType == multGameType.race) 
            GameManager.Instance.multiplayer.multiplayer.GameStarting += HandleGameStarting;
        else if (gameType == multGameType.destruction)
            GameManager.Instance.multiplayer.destructionM.GameStarting += HandleGameStarting;
        else if (gameType == multGameType.killRace)
            GameManager.Instance.multiplayer.killMatch.GameStarting += HandleGameStarting;
        else if (gameType == multGameType.chinaRace)
            GameManager.Instance.multiplayer.speedMatch.GameStarting += HandleGameStarting;
        
	    // UsubscribeEvents undoes these five server subscriptions; each Show adds them again.
	    GameManager.Instance.server.MultiplayerGame.UserJoined += HandleUserJoined;
    	GameManager.Instance.server.MultiplayerGame.UserStatesChanged += HandleUserStatesChanged;
        GameManager.Instance.server.MultiplayerGame.AlternativeRaceAvailable += HandleAlternativeRaceAvailable;
        GameManager.Instance.server.MultiplayerGame.CounterChanged += HandleCounterChanged;
        GameManager.Instance.server.MultiplayerGame.TrackIndexChanged += HandleTrackIndexChanged;
		
		ClearPlayers();
        // The format string has no placeholder, so the label reads 0/5 here, matching the count
        // that ClearPlayers has just reset.
        ConnectedPlayersLabel.text = string.Format("0/5", _connectedPlayers);
        isReady = false;
        MultiplayerReady.label.text = LanguageManager.Instance.getValue(readyButtonKey);
        // Hides Ready: ClearPlayers has emptied the list, so the new session has fewer than two
        // names until the server sends its list.
        if(_names == null || _names.Length < 2)
           MultiplayerReady.gameObject.SetActive(false);
		
		TimeLeftLabel.text = string.Empty;
        // _names ends as an empty array, so CountingDown can read its Length before any server
        // list arrives.
        _names = new string[0];
		
		RuntimeUtils.TweenHierarchy(gameObject, true, 0);
		RefreshQuickJoin();
		// Restarts the ticker from zero after stopping any earlier ticker on this component.
		CountDown();
	    return true;
    }

    void HandleTrackIndexChanged(int trackId)
    {
        // Stores the server's chosen track in the active mode's controller;
        // HandleAlternativeRaceAvailable reads the same field.
        if(gameType == multGameType.race)
            GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex = trackId;
        else if(gameType == multGameType.destruction)
            GameManager.Instance.multiplayer.destructionM.CurentTrackIndex = trackId;
        else if(gameType == multGameType.killRace)
            GameManager.Instance.multiplayer.killMatch.CurentTrackIndex = trackId;
        else if(gameType == multGameType.chinaRace)
            GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex = trackId;
    }

    void HandleUserStatesChanged(object sender, UserStateChangedArgs e)
    {
        // Rebuilds the whole list, which drops any bot rows. Names and States are read in pairs,
        // so States needs at least as many entries as Names. The Ready button's visibility is left
        // as it was.
        ClearPlayers();
        for (int i = 0; i < e.Names.Length; i++) {
            AddPlayer(e.Names[i], e.States[i]);
        }
        _names = e.Names;
    }

    void HandleCounterChanged (object sender, GameCounterEventArgs e){
        ForceCounter(e.Counter);
    }

    void HandleAlternativeRaceAvailable (object sender, AlternativeRaceEventArgs e){
        // The flag ends true only when the server offers an alternative and at least one offered
        // track is unlocked here and differs from the current track. Example: offered [2, 4],
        // current track 2 and track 4 unlocked gives true; offered [2] gives false. Offered values
        // index GameManager.Instance.tracks directly.
        _alternativeRaceAvaialble = e.Alternative;
        if(_alternativeRaceAvaialble){
            int[] unlockedTracks = e.Tracks;
            _alternativeRaceAvaialble = false;

            for (int i = 0; i < unlockedTracks.Length; i++)
            {
                int currentTrackIndex = 0;
                if(gameType == multGameType.race)
                    currentTrackIndex = GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex;
                else if(gameType == multGameType.destruction)
                    currentTrackIndex = GameManager.Instance.multiplayer.destructionM.CurentTrackIndex;
                else if(gameType == multGameType.killRace)
                    currentTrackIndex = GameManager.Instance.multiplayer.killMatch.CurentTrackIndex;
                else if(gameType == multGameType.chinaRace)
                    currentTrackIndex = GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex;

                if(GameManager.Instance.tracks[unlockedTracks[i]].isUnlocked && unlockedTracks[i] != currentTrackIndex){
                    _alternativeRaceAvaialble = true;
                    break;
                }
            }
        }
        RefreshQuickJoin();
    }

    /// <summary>
    /// Mirrors the subscriptions made in Show, using gameType to pick the same controller.
    /// </summary>
    void UsubscribeEvents() {
        if(gameType == multGameType.race)
            GameManager.Instance.multiplayer.multiplayer.GameStarting -= HandleGameStarting;
        else if(gameType == multGameType.destruction)
            GameManager.Instance.multiplayer.destructionM.GameStarting -= HandleGameStarting;
        else if(gameType == multGameType.killRace)
            GameManager.Instance.multiplayer.killMatch.GameStarting -= HandleGameStarting;
        else if(gameType == multGameType.chinaRace)
            GameManager.Instance.multiplayer.speedMatch.GameStarting -= HandleGameStarting;

	    GameManager.Instance.server.MultiplayerGame.UserJoined -= HandleUserJoined;
	    GameManager.Instance.server.MultiplayerGame.UserStatesChanged -= HandleUserStatesChanged;
        GameManager.Instance.server.MultiplayerGame.AlternativeRaceAvailable -= HandleAlternativeRaceAvailable;
        GameManager.Instance.server.MultiplayerGame.CounterChanged -= HandleCounterChanged;
        GameManager.Instance.server.MultiplayerGame.TrackIndexChanged -= HandleTrackIndexChanged;
    }

    /// <summary>
    /// Only detaches the handlers; the screen stays as it is and the ticker keeps running.
    /// </summary>
    void HandleGameStarting (object sender, System.EventArgs e)
    {
        UsubscribeEvents();
	}

    string[] _names;
    void HandleUserJoined (object sender, UserJoinedArgs e)
    {
        // A join list arrives without states, so every row is reset to waiting.
        ClearPlayers();
        foreach (string name in e.Names)
        {
            AddPlayer(name, false);
        }
        _names = e.Names;
        // With two or more names the Ready button shows. With fewer, the local and server ready
        // states are forced back to false, and the button is hidden with its ready text restored.
        if (e.Names.Length >= 2)
        {
            MultiplayerReady.gameObject.SetActive(true);
        }
        else
        {
            isReady = false;
            MultiplayerReady.label.text = LanguageManager.Instance.getValue(readyButtonKey);
            MultiplayerReady.gameObject.SetActive(false);
            GameManager.Instance.server.MultiplayerGame.ChangeReadyState(false);
        }

		RefreshQuickJoin();
    }
	
	/// <summary>
	/// Number of rows shown, counting both players and bots; it also gives the next row's place
	/// number.
	/// </summary>
	private int _connectedPlayers = 0;
    int _nrOfBot;
    int _seconds;
	void CountDown() {
		// Stops every coroutine on this component, so only one ticker runs at a time.
		StopAllCoroutines();
        _seconds = 0;
		StartCoroutine(CountingDown());
	}
	
	IEnumerator CountingDown(){
		// Ticks once per second of scaled time, for at most 1000 ticks.
		for(int i = 0; i < 1000; i++){
			yield return new WaitForSeconds(1);
			++_seconds;
            if (_seconds > 5)
            {
                // Example: at 6 s with two names listed, _nrOfBot = max(6 − 5, 5 − 2) = 3.
                _nrOfBot = Mathf.Max(_seconds - 5, 5 - _names.Length);
                // Adds at most one bot per tick while fewer than five rows are shown. Example:
                // with one player listed, at 6 s queue entry 0 is taken and the count becomes 2;
                // at 7 s entry 1 is taken, and so on until there are five rows or the queue runs
                // short.
                if (_connectedPlayers < 5 && _nrOfBot > 0)
                {
                    string botName = null;
                    if (gameType == multGameType.chinaRace)
                    {
                        // Bots are added only in chinaRace and killRace, indexed with
                        // _connectedPlayers − 1 once a player is listed and while enough bots are
                        // queued.
                        if (_connectedPlayers > 0 && GameManager.Instance.multiplayer.speedMatch.botsInNextMatch.Count >= _connectedPlayers)
                            botName = GameManager.Instance.singlePlayer.enemies[GameManager.Instance.multiplayer.speedMatch.botsInNextMatch[_connectedPlayers - 1]].name;
                    }
                    else if (gameType == multGameType.killRace)
                    {
                        if (_connectedPlayers > 0 && GameManager.Instance.multiplayer.killMatch.botsInNextMatch.Count >= _connectedPlayers)
                            botName = GameManager.Instance.singlePlayer.enemies[GameManager.Instance.multiplayer.killMatch.botsInNextMatch[_connectedPlayers - 1]].name;
                    }

                    // AddPlayer only adds a row; _names is not touched, so bots never count toward
                    // showing the Ready button.
                    if (null != botName)
                    {
                        AddPlayer(botName, false);
                    }
                }
            }
		}
	}

    /// <summary>
    /// Shows the server's counter value as given, for example 12 becomes "12".
    /// </summary>
    public void ForceCounter(int seconds)
    {
		TimeLeftLabel.text = seconds.ToString();
	}
	
	void OnDestroy()
	{
		// Stops the ticker when this object is destroyed.
		StopAllCoroutines();
	}

	public void AddPlayer(string name, bool readyState)
	{
		// The count rises before the row is built, so the first row gets place 1 and the object
		// name "1".
		_connectedPlayers++;
		
		ConnectedPlayersLabel.text = string.Format("{0}/5", _connectedPlayers);
		
		GameObject playerNameObj = NGUITools.AddChild(PlayersGrid.gameObject, multiplayerPlayerNamePrefab.gameObject);
		PlayerNameLabelList.Add(playerNameObj);
		// Names longer than ten characters keep their first nine plus "...", so an 11-character
		// name becomes 12 characters.
		if(name.Length > 10)
		{
			name = name.Substring(0, 9);
			name += "...";
		}

        playerNameObj.name = _connectedPlayers.ToString();

		MultiplayerPlayerName playerNameRow = playerNameObj.GetComponent<MultiplayerPlayerName>();
		playerNameRow.Name.font = LanguageManager.Instance.GetFont();
		playerNameRow.Place.font = LanguageManager.Instance.GetFont();
		playerNameRow.Name.text = name + " " + (readyState ? LanguageManager.Instance.getValue(readyToPlayKey) : LanguageManager.Instance.getValue(waitingToPlayKey));
		playerNameRow.Place.text = string.Format("{0}.", _connectedPlayers);
		// Asks the grid to lay out the new row.
		PlayersGrid.repositionNow = true;
	}
	
	public void ClearPlayers()
	{
		// Resets both the count and the names; callers that rebuild from server data set _names
		// again afterwards.
		_connectedPlayers = 0;
        _names = new string[0];
		
		foreach (GameObject go in PlayerNameLabelList)
			Destroy(go);
		PlayerNameLabelList.Clear();
	}
	
	bool _alternativeRaceAvaialble = false;
	public void RefreshQuickJoin()
	{
		if(null != QuickJoinBtn)
		{
			// Quick Join is visible only when an alternative race exists and at most one row is
			// shown, that is, before a second player or bot appears.
			QuickJoinBtn.gameObject.SetActive(_alternativeRaceAvaialble && _connectedPlayers <= 1);
		}
	}

	void Block(){
		foreach(var bind in toBlock){
			if(null != bind)
				bind.Block();
		}

        foreach(var obj in toDeactivate){
            if(null != obj)
				obj.SetActive(false);
        }
	}
	
	/// <summary>
	/// Reverses Block: bindings are unblocked and the hidden objects are shown again.
	/// </summary>
	void Unblock(){
		foreach(var bind in toBlock){
			if(null != bind)
				bind.Unblock();
		}

		foreach(var obj in toDeactivate){
			if(null != obj)
				obj.SetActive(true);
		}
	}
}
