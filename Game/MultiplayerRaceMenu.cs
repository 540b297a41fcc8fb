/*
 * Lists every track as a slot for the race mode. Start opens the shared lobby for the track stored
 * in multiplayer.CurentTrackIndex, loads the level and hides this menu. While the lobby is open,
 * the main menu's back and start buttons stay disabled; quitting the lobby re-enables them and
 * shows this menu again, while game creation only removes the handlers. Selecting or clicking a
 * locked track opens an info popup instead of changing the track. After the click popup closes,
 * the current track's slot is scrolled to and selected again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

public class MultiplayerRaceMenu : RefreshAfterActivate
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
	
	private List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();
	
    public string WinCupToUnlock = "winCupToUnlock";

	void Start()
	{
        OnEnableAction = Refresh;
		// Sets the lobby's mode to race before any Show.
		this.ConnectingPlayersMenu.gameType = global::ConnectingPlayersMenu.multGameType.race;
		StartGameBtn.OnButtonUp += () => {
			// Start proceeds only on an unlocked track and when Show accepts; the main menu
			// buttons then stay disabled until HandleQuitFromLobby.
			if(GameManager.Instance.tracks[GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex].isUnlocked)
			if(ConnectingPlayersMenu.Show())
			{
                MainMenu.EnableAllBackButtons(false);
                MainMenu.EnableAllStartButtons(false);
				GameManager.Instance.multiplayer.multiplayer.loadLevel();
				RuntimeUtils.TweenHierarchy(gameObject, false, 0);
				GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
				GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
			}
		};
	}

    void HandleGameCreated(object sender, EventArgs e)
    {
         // Game creation only removes the handlers; the main menu buttons stay disabled.
         UnsubscribeEvents();
    }

    void HandleQuitFromLobby(object sender, EventArgs e)
    {
        // Quitting re-enables the main menu buttons and shows this menu again.
        MainMenu.EnableAllBackButtons(true);
        MainMenu.EnableAllStartButtons(true);
        UnsubscribeEvents();
        RuntimeUtils.TweenHierarchy(gameObject, true, 0);
    }

    void UnsubscribeEvents()
    {
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.GameCreated -= HandleGameCreated;
    }

	public void Refresh()
	{
		RefreshInfoWindow();
		// Old slots are removed at once, so the grid lays out only the slots built in this pass.
		foreach (MultiplayerTrackSlot t in _MultiplayerTrackSlots)
			DestroyImmediate(t.gameObject);
		_MultiplayerTrackSlots.Clear();
		
		GameObject slotToSelect = null;
		for(int i = 0; i < GameManager.Instance.tracks.Length; i++)
		{
			Track track = GameManager.Instance.tracks[i];
			
			GameObject slotObj = NGUITools.AddChild(TracksGrid.gameObject, MultiplayerTrackSlotPrefab);
            slotObj.name = i.ToString("D2");
			slotObj.transform.localScale = Vector3.one * 0.6f;
			
			MultiplayerTrackSlot slot = slotObj.GetComponent<MultiplayerTrackSlot>();
			
			slot.SetTrackSprite(track.TrackSpriteName);
			slot.SetTrackName(track.TrackDisplayedName);		
			slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
			slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
			
			slot.TrackIndex = i;
			// Selection reaches this lock check too. A locked track opens the popup with the main
			// menu buttons disabled, re-enables them when it closes, and leaves the current track
			// unchanged. An unlocked track becomes current, updates the prizes and scrolls into
			// view.
			Action selectTrack = () => {
				if(!track.IsUnlocked){
                    MainMenu.EnableAllStartButtons(false);
                    MainMenu.EnableAllBackButtons(false);
					InfoWindow.ShowLocalizedPopup(()=>{
                        MainMenu.EnableAllStartButtons(true);
                        MainMenu.EnableAllBackButtons(true);
                        KeyBindingUnblock();
                    }, WinCupToUnlock, "ok");
				}
				else{
					GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex = slot.TrackIndex;
					RefreshInfoWindow();
					ScrollToSelected(slotObj);
				}
			};
			
			slot.Button.SelectionChanged += HandleSelectionChanged;;
			slot.Button.SelectionChanged += (GameObject sender, bool isSelected) => { if(isSelected) { selectTrack(); }};
			// Clicking a locked slot blocks the popup bindings and shows the same message; closing
			// the popup unblocks them after the delay.
			slot.Button.OnButtonUp += () => {
				
				if(!track.IsUnlocked)
				{
					KeyBindingBlock();
					InfoWindow.ShowLocalizedPopup(()=>{KeyBindingUnblock();}, "winCupToUnlock", "ok");
				}
				else
				{
					selectTrack();
				}	
			};

			// Highlight, lock state and stars come from the stored state at build time.
			slot.SetActive(GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex == i);
			slot.SetUnlocked(track.isUnlocked);
			slot.SetStarLevel(GameManager.Instance.multiplayer.multiplayer.trackComponents[i].RaceStars);
			_MultiplayerTrackSlots.Add(slot);
			
			// Up leads to the settings button. The first slot is handed to the main menu as its
			// return target, and each later slot is linked left and right with the previous one.
			UIButtonKeys keys = slotObj.AddComponent<UIButtonKeys>();
			keys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
			if(i == 0)
			{
				MainMenu.SetTopToBottomReturnButton(slotObj);
			}
			else
			{
				keys.selectOnLeft = _MultiplayerTrackSlots[i-1].GetComponent<UIButtonKeys>();
				UIButtonKeys other = _MultiplayerTrackSlots[i-1].GetComponent<UIButtonKeys>();
				if(null != other)
				{
					other.selectOnRight = keys;
				}
				else
				{
					if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
						Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MultiplayerTrackSlots", i - 1));
				}
					
			}
			
			if(GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex == i) 
			{
				slotToSelect = slotObj;
				UICamera.selectedObject = slotObj; 
			}
			
		}
		
		// Lays out all slots, then scrolls to the current track's slot.
		TracksGrid.Reposition();
        ScrollToSelected(slotToSelect);
	}
	
	void RefreshInfoWindow ()
	{
		DifficultyLabel.SetLocalizedText(GameManager.Instance.dummy.player.Current.getShipProfile().multiplayerDiffCategory.ToString());
		int hardPrize;
		int softPrize;
		// The prizes shown are the race controller's first-place rewards.
		GameManager.Instance.multiplayer.multiplayer.GetFirstPrize(out hardPrize, out softPrize);
		
		SoftPrize.text = softPrize.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
		HardPrize.text = hardPrize.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
	}

    private void ScrollToSelected(GameObject slot)
    {
        Vector3 pos = slot.transform.position;
        // The slot position, taken relative to the grid's parent, has its x negated, so the panel
        // springs that slot to the parent's horizontal origin.
        Vector3 localTilePos = TracksGrid.transform.parent.InverseTransformPoint(pos);
        Vector3 constraintPos = new Vector3(-localTilePos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z);

        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, constraintPos, 13f);
    }
	
    void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        ScrollToSelected(sender);
    }
	
	//--------------------------------
	// Fix dla blokowania innych menu podczas gdy wyświetlany jest InfoWindow
	//--------------------------------
	public UIButtonKeyBinding[] blockOnPopup = new UIButtonKeyBinding[0];
	
	void KeyBindingBlock () {
		foreach(var keyBinding in blockOnPopup){
			if(null != keyBinding)
				keyBinding.Block();		
		}
	}
	
	void KeyBindingUnblock () { 
		// Unblocking waits 0.1 s in a coroutine after the popup's callback runs.
		StartCoroutine(DelayedKeyBindingUnblock());
	}
	
	IEnumerator DelayedKeyBindingUnblock () { 
		yield return new UnityEngine.WaitForSeconds(0.1f);
		foreach(var keyBinding in blockOnPopup){
			if(null != keyBinding)
				keyBinding.Unblock();
		}
		
		// Refresh adds one slot per track in order, so the current track index also indexes the
		// slot list; that slot is scrolled to and selected again.
		GameObject selectedUnlockedTrack = _MultiplayerTrackSlots[GameManager.Instance.multiplayer.multiplayer.CurentTrackIndex].gameObject;
		ScrollToSelected(selectedUnlockedTrack);
		UICamera.selectedObject = selectedUnlockedTrack;
	}
}
