/*
 * Shows the destruction-mode track picker and launches its lobby. Refresh runs as the enable
 * action and rebuilds one slot per track with prices, stars, lock state and keyboard links,
 * marking the controller's current track. Choosing a slot writes destructionM.CurentTrackIndex,
 * and Start opens the lobby for that track. The menu then waits for the server to create the game
 * or drop out of the lobby; either event removes both handlers, and a drop shows this menu again.
 * Clicking a locked slot shows a popup while the blockOnPopup bindings are held.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

public class MultiDestructionMenu : RefreshAfterActivate{
	public HUDButton StartGameBtn;
	public UILabel DifficultyLabel;
	public UILabel SoftPrize;
	public UILabel HardPrize;
	
	public UIGrid TracksGrid;
	public GameObject MultiplayerTrackSlotPrefab;
	
	public ConnectingPlayersMenu ConnectingPlayersMenu;
	public MultiplayerMainMenu MainMenu;
	public InfoWindow infoWindow; 
	
	private List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();
	
	void Start(){
		OnEnableAction = Refresh;
		// Tells the shared lobby screen which mode it serves, before any Show.
		ConnectingPlayersMenu.gameType =  global::ConnectingPlayersMenu.multGameType.destruction;
		StartGameBtn.OnButtonUp += () => {
			// Nothing happens on a locked track or when Show refuses; otherwise the level loads
			// and this menu hides until a lobby event arrives.
			if(GameManager.Instance.tracks[GameManager.Instance.multiplayer.destructionM.CurentTrackIndex].isUnlocked)
				if(ConnectingPlayersMenu.Show()){
					GameManager.Instance.multiplayer.destructionM.loadLevel();
					RuntimeUtils.TweenHierarchy(gameObject, false, 0);
					GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
					GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
				}
		};
	}

	void  HandleGameCreated (object sender, EventArgs e){
		UnsubscribeEvents();
	}

	/// <summary>
	/// Dropping out of the lobby brings this menu back.
	/// </summary>
	void HandleQuitFromLobby (object sender, EventArgs e){
		UnsubscribeEvents();
		RuntimeUtils.TweenHierarchy(gameObject, true, 0);
	}
	
	void UnsubscribeEvents(){
		GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= HandleQuitFromLobby;
		GameManager.Instance.server.MultiplayerGame.GameCreated -= HandleGameCreated;
	}
	
	public void Refresh(){
		RefreshInfoWindow();
		// DestroyImmediate removes the old slots at once, so the Reposition at the end lays out
		// only the new ones.
		foreach (MultiplayerTrackSlot t in _MultiplayerTrackSlots)
			DestroyImmediate(t.gameObject);
		_MultiplayerTrackSlots.Clear();
		
		GameObject slotToSelect = null;
		for(int i = 0; i < GameManager.Instance.tracks.Length; i++)
		{
			Track track = GameManager.Instance.tracks[i];
			
			GameObject slotObj = NGUITools.AddChild(TracksGrid.gameObject, MultiplayerTrackSlotPrefab);
			slotObj.transform.localScale = Vector3.one * 0.6f;
			// Two-digit names such as 03 and 10 keep name order equal to track order.
			slotObj.name = i.ToString("D2");
			
			MultiplayerTrackSlot slot = slotObj.GetComponent<MultiplayerTrackSlot>();
			
			slot.SetTrackSprite(track.TrackSpriteName);
			slot.SetTrackName(track.TrackDisplayedName);		
			// Mobile builds print plain digits; other builds use N0 grouping, so 12000 becomes
			// 12,000 under an English culture.
			slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
			slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
			
			slot.TrackIndex = i;
			// Sets the current track, lights only its slot, refreshes the prize labels and scrolls
			// the slot into view.
			Action selectTrack = () => {
				GameManager.Instance.multiplayer.destructionM.CurentTrackIndex = slot.TrackIndex;
				foreach (MultiplayerTrackSlot trackSlot in _MultiplayerTrackSlots)
					trackSlot.SetActive(GameManager.Instance.multiplayer.destructionM.CurentTrackIndex == trackSlot.TrackIndex);
				
				RefreshInfoWindow();
				ScrollToSelected(slotObj);
			};
			
			slot.Button.SelectionChanged += HandleSelectionChanged;;
			// Selection runs selectTrack for any slot; only the click handler below checks the
			// lock.
			slot.Button.SelectionChanged += (GameObject sender, bool isSelected) => { if(isSelected) { selectTrack(); }};
			slot.Button.OnButtonUp += () => {
				
				if(!track.IsUnlocked)
				{
					KeyBindingBlock();
					infoWindow.ShowLocalizedPopup(()=>{KeyBindingUnblock();}, "winCupToUnlock", "ok");
				}
				else
				{
					selectTrack();
				}	
			};

			// Lights the slot of the stored current track and sets its lock state and star level;
			// trackComponents is read at the same index as tracks.
			slot.SetActive(GameManager.Instance.multiplayer.destructionM.CurentTrackIndex == i);
			slot.SetUnlocked(track.isUnlocked);
			slot.SetStarLevel(GameManager.Instance.multiplayer.destructionM.trackComponents[i].RaceStars);
			_MultiplayerTrackSlots.Add(slot);
			
			UIButtonKeys keys = slotObj.AddComponent<UIButtonKeys>();
			keys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
			if(i == 0)
			{
				MainMenu.SetTopToBottomReturnButton(slotObj);
			}
			else
			{
				// Each slot links left to the one before it, and that one links right back. List
				// index equals track index because one slot is added per pass.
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
			
			// The current track's slot becomes the selected object and is scrolled to after
			// layout.
			if(GameManager.Instance.multiplayer.destructionM.CurentTrackIndex == i) 
			{
				slotToSelect = slotObj;
				UICamera.selectedObject = slotObj; 
			}
			
		}
		
		TracksGrid.Reposition();
        ScrollToSelected(slotToSelect);
	}
	
	void RefreshInfoWindow () {
		// Difficulty comes from the current ship's profile; the prizes are the mode's first-place
		// hard and soft rewards, formatted like the slot prices.
		DifficultyLabel.SetLocalizedText(GameManager.Instance.dummy.player.Current.getShipProfile().multiplayerDiffCategory.ToString());
		int hardPrize;
		int softPrize;
		GameManager.Instance.multiplayer.destructionM.GetFirstPrize(out hardPrize, out softPrize);
		
		SoftPrize.text = softPrize.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
		HardPrize.text = hardPrize.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
	}

    private void ScrollToSelected(GameObject slot)
    {
        // Moves the slot's position into the grid parent's space and negates its x, so the spring
        // panel slides that slot to the parent's origin horizontally while keeping y and z. For
        // example, a local x of 300 gives a target x of −300.
        Vector3 pos = slot.transform.position;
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
		// Unblocking runs in a coroutine after 0.1 s, so the bindings stay blocked for that long
		// after the popup's callback.
		StartCoroutine(DelayedKeyBindingUnblock());
	}
	
	IEnumerator DelayedKeyBindingUnblock () { 
		yield return new UnityEngine.WaitForSeconds(0.1f);
		foreach(var keyBinding in blockOnPopup){
			if(null != keyBinding)
				keyBinding.Unblock();
		}
	}
}
