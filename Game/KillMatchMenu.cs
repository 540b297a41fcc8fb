/*
 * Lists tracks for a kill-race match, stores the chosen index in the kill-match model and raises
 * TrackSelected with the track's name and index on each selection. The start button checks both
 * currencies against the difficulty cost, opens the connecting-players menu, generates bots, loads
 * the level and hides this menu. It then waits for the server to report either a created game or a
 * quit from the lobby; both unsubscribe, and a quit shows the menu again. Popup helpers block and
 * unblock the listed key bindings, and BuyTrack confirms a purchase before unlocking a slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KillMatchMenu : RefreshAfterActivate
{
	public HUDButton StartGameBtn;

	public UIGrid TracksGrid;
	public GameObject MultiplayerTrackSlotPrefab;
	public UIButtonKeyBinding[] blockOnPopup = new UIButtonKeyBinding[0];

	public ConnectingPlayersMenu ConnectingPlayersMenu;
	public MultiplayerMainMenu MainMenu;
	public InfoWindow infoWindow;

	[HideInInspector]
	public string UnlockTrackMsg = "doYouWantToUnlockTrackForDiamonds";
    
    /// <summary>
    /// Handlers receive the display name and index of the newly selected track; the selection
    /// closure invokes this delegate directly.
    /// </summary>
    public delegate void OnTrackSelected(string name, int id);
    public OnTrackSelected TrackSelected;
    
    List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();

	private void Start()
	{
		OnEnableAction = Refresh;
		
		// Marks the connecting-players menu as a kill race before any start.
		ConnectingPlayersMenu.gameType = global::ConnectingPlayersMenu.multGameType.killRace;
		
		StartGameBtn.OnButtonUp += delegate
		{
			// Big points are checked against GetDifficultyCost(true) and small points against
			// GetDifficultyCost(false). A shortfall in either reports both differences, small
			// first, and stops the start. For example, a small cost of 50 against 20 held gives
			// 30, while a currency that is covered gives zero or less.
			if (GameManager.Instance.dummy.player.BigPoints < GameManager.Instance.multiplayer.killMatch.GetDifficultyCost(true) ||
			    GameManager.Instance.dummy.player.SmallPoints < GameManager.Instance.multiplayer.killMatch.GetDifficultyCost(false))
			{
				GameManager.Instance.dummy.player.
					OnInsufficientFounds(new InsuficientFoundsEventArgs(
						GameManager.Instance.multiplayer.killMatch.GetDifficultyCost(false) - GameManager.Instance.dummy.player.SmallPoints,
						GameManager.Instance.multiplayer.killMatch.GetDifficultyCost(true) - GameManager.Instance.dummy.player.BigPoints));
				
				return;
			}
			
		    if (!ConnectingPlayersMenu.Show()) return;

            GameManager.Instance.multiplayer.killMatch.GenerateBotsToNextMatch();

			GameManager.Instance.multiplayer.killMatch.loadLevel();
            RuntimeUtils.TweenHierarchy(gameObject, false, 0);
            // Subscribed after the level load begins. Each handler unsubscribes both events, so a
            // start waits for exactly one outcome.
            GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
			GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
		};
	}
	
    /// <summary>
    /// Stores the given level in the kill-match model as is, with no range check.
    /// </summary>
    public void SetRaceDiff(int diff)
    {
        GameManager.Instance.multiplayer.killMatch.DifficultLevel = diff;
    }

	private void HandleGameCreated(object sender, EventArgs e)
	{
		UnsubscribeEvents();
	}

	private void HandleQuitFromLobby(object sender, EventArgs e)
	{
		UnsubscribeEvents();
		RuntimeUtils.TweenHierarchy(gameObject, true, 0);
	}

	private void UnsubscribeEvents()
	{
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.GameCreated -= HandleGameCreated;
	}

	public void Refresh()
	{
		RefreshInfoWindow();
		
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
			go.name = i.ToString("D2");
			go.transform.localScale = Vector3.one * 0.6f;
				
			MultiplayerTrackSlot slot = go.GetComponent<MultiplayerTrackSlot>();
			slot.SetTrackSprite(track.TrackSpriteName);
			slot.SetTrackName(track.TrackDisplayedName);
            slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString(GameManager.Instance.GameDeployType == GameType.World ? string.Empty : "N0");
            slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString(GameManager.Instance.GameDeployType == GameType.World ? string.Empty : "N0");
			slot.TrackIndex = i;
			// The first highlight here comes from the speed-match index. The kill-match index sets
			// it again below, and RefreshSlots finally unlocks every slot.
			slot.SetUnlocked(true);
			slot.SetActive(GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == slot.TrackIndex);
			
			var selectTrack = new Action(() =>
			{
				GameManager.Instance.multiplayer.killMatch.CurentTrackIndex = slot.TrackIndex;
				foreach(var s in _MultiplayerTrackSlots)
				{
                    s.SetActive(GameManager.Instance.multiplayer.killMatch.CurentTrackIndex == s.TrackIndex);
				}
				RefreshInfoWindow();
				ScrollToSelected(go);
                // Every selection invokes TrackSelected, so a handler must be attached before any
                // slot is selected; KillMatchRanking attaches in its init.
                TrackSelected(GameManager.Instance.tracks[slot.TrackIndex].TrackDisplayedName, slot.TrackIndex);
			});

            slot.Button.SelectionChanged += HandleSelectionChanged;

            slot.Button.SelectionChanged += delegate(GameObject sender, bool isSelected)
            {
                if (isSelected)
                    selectTrack();
            };
            
            slot.Button.OnButtonUp += ()=>selectTrack();
		
            slot.SetActive(GameManager.Instance.multiplayer.killMatch.CurentTrackIndex == i);
            
			slot.SetUnlocked(track.isUnlocked);
            slot.SetStarLevel(GameManager.Instance.multiplayer.killMatch.trackComponents[i].RaceStars);
			
			_MultiplayerTrackSlots.Add(slot);
			
			// Up goes to the settings button. The first slot becomes the main menu's return
			// button, and later slots link left and right to the slot at list index i - 1.
			UIButtonKeys buttonKeys = go.AddComponent<UIButtonKeys>();
			buttonKeys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
			if(i == 0)
			{
				MainMenu.SetTopToBottomReturnButton(go);
			}
			else
			{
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
			
			if(GameManager.Instance.multiplayer.killMatch.CurentTrackIndex == i)
			{
				currentTrackSlot = go;
				UICamera.selectedObject = go;
				
			}
		}
		TracksGrid.Reposition();
		// Runs after Reposition, so scrolling uses the slots' final grid positions.
		RefreshSlots();
		ScrollToSelected(currentTrackSlot);
	}

	private void RefreshInfoWindow()
	{
	}

	private void ScrollToSelected(GameObject slot)
	{
		Vector3 start = slot.transform.position;
		var to = TracksGrid.transform.parent.InverseTransformPoint(start);
		SpringPanel.Begin(TracksGrid.transform.parent.gameObject,
							new Vector3(-to.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z),
							13f);
	}

	

	private void HandleSelectionChanged(GameObject sender, bool isSelected)
	{
		ScrollToSelected(sender);
	}
	
	/// <summary>
	/// Blokuje gdy pojawia sie popup.
	/// </summary>
	void KeyBindingBlock()
	{
		// Blocks each non-null binding; KeyBindingUnblock undoes this after a short delay.
		foreach (var keyBind in blockOnPopup){
			if(null != keyBind)
				keyBind.Block();
		}
	}
	
	/// <summary>
	/// Highlights only the slot matching the kill-match index and scrolls to it. It also marks
	/// every slot unlocked, overriding the per-track lock state set during the build.
	/// </summary>
	void RefreshSlots()
	{
		foreach(var slot in _MultiplayerTrackSlots)
		{
            slot.SetActive(GameManager.Instance.multiplayer.killMatch.CurentTrackIndex == slot.TrackIndex);
            if (GameManager.Instance.multiplayer.killMatch.CurentTrackIndex == slot.TrackIndex)
				ScrollToSelected(slot.gameObject);

			slot.SetUnlocked(true);
		}
	}
	
	
	    /// <summary>
    /// Odblokowuje gdy zniknie okn popup (z chwilowym opoznieniem -> obejscie bledu z podwojnym wcisnieciem entera przy wyjsciu z wyboru wysokosci lotu).
    /// </summary>
    void KeyBindingUnblock()
    {
        StartCoroutine(DelayedKeyBindingUnblock());
    }
    
    IEnumerator DelayedKeyBindingUnblock()
    {
        // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the unblock waits until
        // time runs again.
        yield return new WaitForSeconds(0.1f);
        foreach (var keyBind in blockOnPopup)
        {
            if (null != keyBind)
                keyBind.Unblock();
        }
    }
	
	void BuyTrack(Track track)
	{
		Action onOk = delegate
		{
			if (track.buy()) 
			{
				// The slot is found by the track's position in GameManager.Instance.tracks, which
				// equals TrackIndex because Refresh sets TrackIndex to that position.
				TrackSlot tSlot = _MultiplayerTrackSlots.Find(sl => sl.TrackIndex == Array.IndexOf(GameManager.Instance.tracks, track));
				tSlot.SetUnlocked(true);
			}
		};
		Action onCancel = delegate{};
		MainMenu.PopupWindow.ShowLocalizedPopup(onOk, onCancel, UnlockTrackMsg);
	}

}
