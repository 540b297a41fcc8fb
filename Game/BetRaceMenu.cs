/*
 * Drives the bet-race menu. It builds one selectable slot per track, keeps the chosen track and
 * difficulty in the shared bet mode state, and starts a bet race from the start button. Start
 * wires the difficulty slots and the start button once, and Refresh rebuilds the track slots along
 * with their keyboard and gamepad navigation links. Pressing start checks that the track is
 * unlocked and that the player can pay, asks for confirmation, then shows a loading screen and
 * asks bet mode to load the level. The entry cost is taken only when HandleRaceStartingEvent runs,
 * and that handler also closes the loading screen.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BetRaceMenu : RefreshAfterActivate
{
    public MultiplayerMainMenu MainMenu;
	public HUDButton StartGameBtn;
	public UIGrid TracksGrid;
	public GameObject MultiplayerTrackSlotPrefab;
    public BetTypeSlot[] BetSlots;

	private LoadingScreen _loader;
 	/// <summary>
 	/// Holds the slots Refresh created, in track order, so list index i is track i. The neighbour
 	/// links in Refresh and the cleanup at its top rely on that order.
 	/// </summary>
 	List<MultiplayerTrackSlot>  _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();
	
	public PopupWindow PopupWindow;
	public InfoWindow infoWindow;
    public string betMsg = string.Empty;
    /// <summary>
    /// Key bindings that KeyBindingBlock disables and DelayedKeyBindingUnblock re-enables; both
    /// skip null entries.
    /// </summary>
    public UIButtonKeyBinding[] blockOnPopup = new UIButtonKeyBinding[0];
	
	void Start()
	{
		StartGameBtn.OnButtonUp += () => 
		{
			Debug.Log("BetMenu, start button. Current track index = " + GameManager.Instance.multiplayer.betMode.CurentTrackIndex + " isUnlocked = " + GameManager.Instance.tracks[GameManager.Instance.multiplayer.betMode.CurentTrackIndex].isUnlocked );
			//if Unlocked
			if (GameManager.Instance.tracks[GameManager.Instance.multiplayer.betMode.CurentTrackIndex].isUnlocked)
			{
	            // When the player is short of soft points, the shortfall is reported and no popup
	            // or load follows. For example, a cost of 500 with 320 points reports 180.
	            if (GameManager.Instance.dummy.player.SmallPoints < GameManager.Instance.multiplayer.betMode.DificultyLevel.Cost) {
	                GameManager.Instance.dummy.player.OnInsufficientFounds(new InsuficientFoundsEventArgs(GameManager.Instance.multiplayer.betMode.DificultyLevel.Cost - GameManager.Instance.dummy.player.SmallPoints, 0));
	                return;
	            }

	            // Only the confirm action does anything; cancel leaves state untouched, and
	            // nothing has been charged at this point.
	            PopupWindow.ShowLocalizedPopup(() => {
	                //ok
	                _loader        = ((GameObject) Instantiate(GameManager.Instance.LoadingScreenPrefab)).GetComponent<LoadingScreen>();
	                _loader.ShowAsInfiniteLoading();
	                
	                // Both events go to the same handler, so whichever fires first after loadLevel
	                // charges the cost and closes the loader.
	                GameManager.Instance.multiplayer.betMode.RaceStartingEvent += HandleRaceStartingEvent;
	                GameManager.Instance.server.Disconnected += HandleRaceStartingEvent;
	                GameManager.Instance.multiplayer.betMode.loadLevel();
	            }, () => {
	            }, betMsg);
			}
		};
		
		for(int i = 0; i < BetSlots.Length; i ++) 
		{
            // Declared inside the loop so each click handler below captures its own slot rather
            // than a shared variable.
            var betslot = BetSlots [i];
            betslot.SetActive(betslot.DifficultyIndex == GameManager.Instance.multiplayer.betMode.CurrentDiffIndex);
            
            betslot.Button.OnButtonUp += () => {
                // Selecting a difficulty activates only the matching slot; every other slot is
                // passed false.
                GameManager.Instance.multiplayer.betMode.CurrentDiffIndex = betslot.DifficultyIndex;
                foreach (var slot in BetSlots) {
                    slot.SetActive(slot.DifficultyIndex == GameManager.Instance.multiplayer.betMode.CurrentDiffIndex);
                }
            };
		}
        // Refresh is handed to the inherited OnEnableAction only after the handlers above are
        // wired.
        OnEnableAction = Refresh;
	}
	
    void HandleRaceStartingEvent (object sender, EventArgs e)
    {
        // Removing the handler from both events means each subscription charges the cost once,
        // whichever event came first.
        GameManager.Instance.multiplayer.betMode.RaceStartingEvent -= HandleRaceStartingEvent;
        GameManager.Instance.server.Disconnected -= HandleRaceStartingEvent;
        GameManager.Instance.dummy.player.SmallPoints -= GameManager.Instance.multiplayer.betMode.DificultyLevel.Cost;

        _loader.CloseInfinite();
    }
	
	public void Refresh()
	{
		foreach(var m in _MultiplayerTrackSlots) {
		    // DestroyImmediate removes the old slots at once, so TracksGrid.Reposition later in
		    // this call lays out only the new ones.
		    DestroyImmediate(m.gameObject);
		}
		_MultiplayerTrackSlots.Clear();

		GameObject selected = null;
		for(int i = 0; i < GameManager.Instance.tracks.Length; i ++) 
		{
			var track    = GameManager.Instance.tracks[i];
			var go       = NGUITools.AddChild(TracksGrid.gameObject, MultiplayerTrackSlotPrefab);
			// Zero-padded name, so track 3 becomes "03" and names keep index order past 9.
			go.name      = i.ToString("D2");
		    go.transform.localScale = Vector3.one*0.6f;

			var slot = go.GetComponent<MultiplayerTrackSlot>();
			slot.SetTrackSprite (track.TrackSpriteName);
			slot.SetTrackName (track.TrackDisplayedName);
			slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString(GameManager.Instance.GameDeployType == GameType.Mobile? string.Empty : "N0");
			slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
			slot.TrackIndex = i;
			
		    // Uses slot.TrackIndex rather than i because the closure outlives the loop. Every
		    // iteration shares one i, which would end at tracks.Length.
		    var selectTrack = new Action(() =>{
                GameManager.Instance.multiplayer.betMode.CurentTrackIndex = slot.TrackIndex;
                foreach (var m in _MultiplayerTrackSlots)
                {
                    m.SetActive(GameManager.Instance.multiplayer.betMode.CurentTrackIndex == m.TrackIndex);
                }
                ScrollToSelected(go);
		    });
			// Each slot gets two handlers: the first scrolls on any selection change, and the
			// second also makes the track current when the slot gains selection.
			slot.Button.SelectionChanged += HandleSelectionChanged;
			slot.Button.SelectionChanged += (GameObject sender, bool isSelected ) =>
		    {
		        if (isSelected)
		        {
		            selectTrack();
		        }
		    };
			
            slot.SetActive(GameManager.Instance.multiplayer.betMode.CurentTrackIndex == i);
            slot.SetUnlocked(track.isUnlocked);
			slot.SetStarLevel(GameManager.Instance.multiplayer.ghosts.trackComponents[i].RaceStars);
			
			
			_MultiplayerTrackSlots.Add(slot);

			UIButtonKeys keys = go.AddComponent<UIButtonKeys>();
			// Moving up from any track slot goes to the settings button.
			keys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();


			// Track 0 is registered with the main menu instead of getting a left neighbour; every
			// later slot is linked both ways with the one before it.
			if(i == 0) {
				//first one, link right 
				MainMenu.SetTopToBottomReturnButton(go);
			} else {
				//add link left to previous one
				keys.selectOnLeft = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();
				
				var prevKey = _MultiplayerTrackSlots [i - 1].GetComponent<UIButtonKeys>();
				if(null != prevKey) {
					prevKey.selectOnRight = keys;
				} else {
					if(GameManager.Instance.GameDeployType == GameType.WorldPaid) {
						Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MultiplayerTrackSlots", i-1));
					}
				}
			}
			// The slot for the current track gets UI focus and is the one scrolled to once the
			// grid is laid out.
			if (GameManager.Instance.multiplayer.betMode.CurentTrackIndex == i)
            {
			    selected = go;
				UICamera.selectedObject = go;
            }
		}

		// Reposition must run before ScrollToSelected so slot positions are final when the scroll
		// target is computed.
		TracksGrid.Reposition();
		ScrollToSelected(selected);
	}

    void ScrollToSelected(GameObject slot)
	{
		//get the world position of that panel
		Vector3 worldPos = slot.transform.position;
		
		// get the local position relative to the scroll pane
		Vector3 relativePos = TracksGrid.transform.parent.InverseTransformPoint(worldPos);
		
		// Springs the panel so the slot's x offset is cancelled while y and z stay the same. For
		// example, a slot 300 units right of the panel origin gives a target x of -300.
		SpringPanel.Begin(
			TracksGrid.transform.parent.gameObject,
			new Vector3(-relativePos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z),
			13); // with a custom spring degree (page turn speed)
	}
	
	void HandleSelectionChanged(GameObject sender, bool isSelected)
	{
		ScrollToSelected(sender);
	}

    private void KeyBindingBlock()
    {
        {
            foreach (UIButtonKeyBinding keyBind in blockOnPopup)
            {
                if (null != keyBind)
                {
                    keyBind.Block();
                }
            }
        }
    }

    private void KeyBindingUnblock()
    {
        StartCoroutine(DelayedKeyBindingUnblock());
    }

    private IEnumerator DelayedKeyBindingUnblock()
    {
        // Re-enabling happens 0.1 seconds of scaled game time after the request, not in the same
        // frame.
        yield return new WaitForSeconds(0.1f);
        {
            foreach (UIButtonKeyBinding keyBind in blockOnPopup)
            {
                if (null != keyBind)
                {
                    keyBind.Unblock();
                }
            }
        }
    }
}
