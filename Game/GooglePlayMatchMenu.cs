/*
 * Builds a row of track slots for a Google Play match, lets the player pick a track by click or by
 * focus, and searches for a match on the chosen index. ConnectToGooglePlayGame subscribes to the
 * model's search events and starts its FindGame coroutine. The search ends in HandleGameCreated,
 * which shows an endless loading screen and loads the level, or in HandleQuitFromLobby, which
 * shows an error popup; both drop the search handlers first. MainMenu.ReactOnDisconect is off
 * during the search and is turned back on by every handler that ends it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayMatchMenu : RefreshAfterActivate
{
	public HUDButton StartGameBtn;
	public UILabel DifficultyLabel;
	public UILabel SoftPrize;
	public UILabel HardPrize;
	public UIGrid TracksGrid;
	public GameObject MultiplayerTrackSlotPrefab;
    
    public ConnectingPlayersMenu ConnectingPlayersMenu;
	public MultiplayerMainMenu MainMenu;
	public InfoWindow InfoWindow;
	public string CouldNotStartGooglePlayModelMatch = "couldNotStartGooglePlayModelMatch";
	private LoadingScreen _loader;
	
	/// <summary>
	/// Slots from the last Refresh, in track order, so list position i holds the slot for track i
	/// until the next rebuild.
	/// </summary>
	List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();

	private void Start()
	{
		OnEnableAction = Refresh;
		
		StartGameBtn.OnButtonUp += delegate
		{ 
            ConnectToGooglePlayGame();
		};
	}

    /// <summary>
    /// Runs when the model cannot resume the server connection. It only lets the main menu react to
    /// disconnects again and leaves the search handlers subscribed.
    /// </summary>
    private void HandleCannotReasumeServerConection()
    {
        MainMenu.ReactOnDisconect = true;
    }

	/// <summary>
	/// Runs when the endless loader reports that it has finished while still hooked, meaning
	/// HandleRaceStartingEvent has not run yet. It asks the server to start the match anyway.
	/// </summary>
	private void ForceGameStart()
	{
        GameManager.Instance.server.MultiplayerGame.ForceGooglePlayModelGameStart();
	}

	private void HandleGameCreated(object sender, EventArgs e)
	{
		// The search is over, so its handlers are dropped first; a later cancel event can then no
		// longer show the error popup.
		UnsubscribeEvents();

        MainMenu.ReactOnDisconect = true;

        _loader = ((GameObject)Instantiate(GameManager.Instance.LoadingScreenPrefab)).GetComponent<LoadingScreen>();
        _loader.InfiniteLoadingFinished += ForceGameStart;
        _loader.ShowAsInfiniteLoading();
        
		// Either the race starting or a server disconnect closes the loader. Both go to one
		// handler, which removes both subscriptions.
		GameManager.Instance.multiplayer.GooglePlayModel.GameStarting += HandleRaceStartingEvent;
        GameManager.Instance.server.Disconnected += HandleRaceStartingEvent;
		// An invited player asks the model for the level first. The callback stores that index as
		// the current track, loads it and clears the flag, so the next search takes the else
		// branch.
		if (GameManager.Instance.multiplayer.GooglePlayModel.WasInvited)
		{
		    GameManager.Instance.multiplayer.GooglePlayModel.CheckLevel(delegate(int levelIndex)
		    {
		        GameManager.Instance.multiplayer.GooglePlayModel.CurentTrackIndex = levelIndex;
		        GameManager.Instance.multiplayer.GooglePlayModel.loadLevel();
                GameManager.Instance.multiplayer.GooglePlayModel.WasInvited = false;
		    });
		}
		else
		{
            GameManager.Instance.multiplayer.GooglePlayModel.loadLevel();
		}
	}

	private void HandleRaceStartingEvent(object sender, EventArgs e)
	{
		GameManager.Instance.multiplayer.GooglePlayModel.GameStarting -= HandleRaceStartingEvent;
        GameManager.Instance.server.Disconnected -= HandleRaceStartingEvent;
        // ForceGameStart is unhooked before the loader closes, so the loader can no longer force a
        // start once the race is starting or the server has gone.
        _loader.InfiniteLoadingFinished -= ForceGameStart;
        _loader.CloseInfinite();
	}

	private void HandleQuitFromLobby(object sender, EventArgs e)
	{
		UnsubscribeEvents();

        MainMenu.ReactOnDisconect = true;

        InfoWindow.ShowLocalizedPopup(delegate { }, CouldNotStartGooglePlayModelMatch, "ok");
	}

	private void UnsubscribeEvents()
	{
		GameManager.Instance.multiplayer.GooglePlayModel.FindGameFinished -= HandleGameCreated;
        GameManager.Instance.multiplayer.GooglePlayModel.FindGameCancelled -= HandleQuitFromLobby;
        GameManager.Instance.multiplayer.GooglePlayModel.CannotReasumeServerConection -= HandleCannotReasumeServerConection;
	}

	public void Refresh()
	{
		if(GameManager.Instance.multiplayer.GooglePlayModel == null)
			return;
		// The autostart flag is consumed here, so one activation launches at most one search.
		if (GameManager.Instance.multiplayer.GooglePlayModel.AutostartGame)
		{
			GameManager.Instance.multiplayer.GooglePlayModel.AutostartGame = false;
			ConnectToGooglePlayGame();
		}
		RefreshInfoWindow();
		
		// DestroyImmediate removes the old slots at once, before new children are added and the
		// grid is repositioned.
		foreach (MultiplayerTrackSlot slot in _MultiplayerTrackSlots)
		{
			DestroyImmediate(slot.gameObject);
		}
		_MultiplayerTrackSlots.Clear();
		GameObject currentTrackSlot = null;
		for (int i = 0; i < GameManager.Instance.tracks.Length; i++)
		{
				Track track = GameManager.Instance.tracks[i];
				
				GameObject go = NGUITools.AddChild(TracksGrid.gameObject,MultiplayerTrackSlotPrefab);
				// Two-digit names keep alphabetical order equal to index order. For example, track
				// 3 becomes "03" and sorts before "10".
				go.name = i.ToString("D2");
		    	go.transform.localScale = Vector3.one * 0.6f;
				
				MultiplayerTrackSlot slot = go.GetComponent<MultiplayerTrackSlot>();
				slot.SetTrackSprite(track.TrackSpriteName);
				slot.SetTrackName(track.TrackDisplayedName);
            // The World deploy type prints prices with the default format. Other types use "N0":
            // whole numbers with culture-specific group separators, such as 12000 shown as
            // "12,000".
            slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString(GameManager.Instance.GameDeployType == GameType.World ? string.Empty : "N0");
            slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString(GameManager.Instance.GameDeployType == GameType.World ? string.Empty : "N0");
				slot.TrackIndex = i;
				
				// Declared inside the loop, so each closure captures its own slot and go.
				// Selecting stores the index, highlights only the matching slot, refreshes the
				// prize labels and scrolls to the slot.
				var selectTrack = new Action(() =>
				                             {
                                                 GameManager.Instance.multiplayer.GooglePlayModel.CurentTrackIndex = slot.TrackIndex;
				                                 foreach(var s in _MultiplayerTrackSlots)
				                                 {
                                                     s.SetActive(GameManager.Instance.multiplayer.GooglePlayModel.CurentTrackIndex == s.TrackIndex);
				                                 }
				                                 RefreshInfoWindow();
				                                 ScrollToSelected(go);
				                             });
				
				slot.Button.OnButtonUp += ()=>selectTrack();
				
				// Every selection change scrolls to the sender, and gaining selection also selects
				// the track, so moving focus with keys picks tracks just as clicking does.
				slot.Button.SelectionChanged += HandleSelectionChanged;
				
				slot.Button.SelectionChanged += delegate(GameObject sender, bool isSelected)
				{
					if(isSelected)
						selectTrack();
				};
				
                // The slot for the current track index starts highlighted and focused; if no index
                // matches, currentTrackSlot stays null.
                slot.SetActive(GameManager.Instance.multiplayer.GooglePlayModel.CurentTrackIndex == i);
                if (GameManager.Instance.multiplayer.GooglePlayModel.CurentTrackIndex == i)
				{
					currentTrackSlot = go;
					UICamera.selectedObject = go;
					
				}
				
				slot.SetUnlocked(track.isUnlocked);
                // trackComponents is read with the same index as tracks, so it must hold at least
                // as many entries.
                slot.SetStarLevel(GameManager.Instance.multiplayer.GooglePlayModel.trackComponents[i].RaceStars);
				
				_MultiplayerTrackSlots.Add(slot);
				
				// Up leads to the settings button. The first slot is registered with the main
				// menu, and later slots are chained left and right to their neighbour.
				UIButtonKeys buttonKeys = go.AddComponent<UIButtonKeys>();
				buttonKeys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
				if(i == 0)
				{
					MainMenu.SetTopToBottomReturnButton(go);
				}
				else
				{
                    // List index i - 1 is the previous track's slot because slots are appended one
                    // per pass in track order, and that pass added its UIButtonKeys.
                    buttonKeys.selectOnLeft = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();
                    UIButtonKeys keys = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();
					if(null != keys)
					{
						keys.selectOnRight = buttonKeys;
					}
                    else if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
                    {
                        Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MultiplayerTrackSlots", i - 1));
                    }
				}
			}
		TracksGrid.Reposition();
		ScrollToSelected(currentTrackSlot);
	}

	private void RefreshInfoWindow()
	{
        DifficultyLabel.SetLocalizedText(GameManager.Instance.dummy.player.Current.getShipProfile().multiplayerDiffCategory.ToString());
        
        int hardPrize = 0;
        int softPrize = 0;
		
        // GetFirstPrize assigns both amounts through out parameters, so the zero starting values
        // never reach the labels.
        GameManager.Instance.multiplayer.GooglePlayModel.GetFirstPrize(out hardPrize, out softPrize);
        SoftPrize.text = softPrize.ToString(GameManager.Instance.GameDeployType == GameType.World ? string.Empty : "N0");
        HardPrize.text = hardPrize.ToString(GameManager.Instance.GameDeployType == GameType.World ? string.Empty : "N0");
	}

	/// <summary>
	/// Converts the slot's world position into the grid parent's local space and springs the parent
	/// to the negated x at strength 13, keeping its y and z. With the parent at x 0 and the slot at
	/// local x 300, the target is x -300.
	/// </summary>
	private void ScrollToSelected(GameObject slot)
	{
		Vector3 start = slot.transform.position;
		var to = TracksGrid.transform.parent.InverseTransformPoint(start);
		
		SpringPanel.Begin(TracksGrid.transform.parent.gameObject,
							new Vector3(-to.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z),
							13f);
	}

	public void ConnectToGooglePlayGame()
	{
        // These handlers are removed by UnsubscribeEvents when a game is found or the search is
        // cancelled, and disconnect handling stays off until then. The coroutine runs on this
        // component, so deactivating its object stops the search.
        GameManager.Instance.multiplayer.GooglePlayModel.FindGameFinished += HandleGameCreated;
        GameManager.Instance.multiplayer.GooglePlayModel.FindGameCancelled += HandleQuitFromLobby;
        GameManager.Instance.multiplayer.GooglePlayModel.CannotReasumeServerConection += HandleCannotReasumeServerConection;
        MainMenu.ReactOnDisconect = false;
        StartCoroutine(GameManager.Instance.multiplayer.GooglePlayModel.FindGame(GameManager.Instance.multiplayer.GooglePlayModel.CurentTrackIndex));
	}

	private void HandleSelectionChanged(GameObject sender, bool isSelected)
	{
		ScrollToSelected(sender);
	}
}
