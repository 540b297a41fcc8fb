/*
 * Drives the ghost-race track picker. Start sets the multiplayer difficulty from the demo lock or
 * from the current ship's profile, wires the start and difficulty buttons, and sets OnEnableAction
 * so that each activation runs Refresh. Refresh rebuilds one slot per entry in
 * GameManager.Instance.tracks. Clicks and selection changes on a slot reach a per-slot selectTrack
 * action, which writes the chosen index into both the ghosts and ghostDebug models. Pressing start
 * on an unlocked track either loads the debug level at DebugPosition or shows an infinite loading
 * screen that stays up until the race-starting or server-disconnected event fires.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GhostRaceMenu : RefreshAfterActivate
{
	public MultiplayerMainMenu MainMenu;
	public HUDButton StartGameBtn;
	public HUDButton DifficultyBtn;
	public UILabel DifficultyLabel;
	public UILabel LapsLabel;
	public UILabel SoftPrize;
	public UILabel HardPrize;
	
	public UIGrid TracksGrid;
	public GameObject MultiplayerTrackSlotPrefab;
	
	public bool Debug;
	public int DebugPosition;
	
	/// <summary>
	/// Holds the slots built by the last Refresh in track order, so index i here matches
	/// GameManager.Instance.tracks[i], and CurentTrackIndex can index it directly.
	/// </summary>
	private List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();
	
	/// <summary>
	/// These key bindings are released after the locked-track popup closes; null entries are
	/// skipped.
	/// </summary>
	public UIButtonKeyBinding[] blockOnPopup = new UIButtonKeyBinding[]{};	
	
	/// <summary>
	/// Localization key for the popup that selectTrack shows when a locked track is picked.
	/// </summary>
	public string WinCupToUnlock = "winCupToUnlock";
	
	private LoadingScreen _loader;
	public InfoWindow InfoWindow;
    void Start()
	{
		// A locked demo always races on HARD; otherwise the difficulty follows the current ship's
		// profile. Refresh repeats this step, so it is applied again on each activation.
		GameManager.Instance.multiplayer.ghosts.MultiplayerDifficulty =
			GameManager.Instance.DemoLockManager.IsGameLocked
			? ShipProfile.MULTIPAYER_DIFF_CATEGORY.HARD
			: GameManager.Instance.dummy.player.Current.getShipProfile().multiplayerDiffCategory;
		
		DifficultyLabel.SetLocalizedText(GameManager.Instance.multiplayer.ghosts.MultiplayerDifficulty.ToString());
		LapsLabel.text = GameManager.Instance.singlePlayer.singleRaceModel.Laps.ToString();
		// Only an unlocked track starts anything; on a locked track the button does nothing.
		StartGameBtn.OnButtonUp += () => 
		{	UnityEngine.Debug.Log("GhostMenu, start button. Current track index = " + GameManager.Instance.multiplayer.ghosts.CurentTrackIndex.ToString() + " isUnlocked = " + GameManager.Instance.tracks[GameManager.Instance.multiplayer.ghosts.CurentTrackIndex].isUnlocked.ToString());
			if(GameManager.Instance.tracks[GameManager.Instance.multiplayer.ghosts.CurentTrackIndex].isUnlocked)
			{
				if(Debug)
				{
					GameManager.Instance.multiplayer.ghostDebug.Position = DebugPosition;
					GameManager.Instance.multiplayer.ghostDebug.loadLevel();
				}
				else 
				{
					_loader = ((GameObject)GameObject.Instantiate(GameManager.Instance.LoadingScreenPrefab)).GetComponent<LoadingScreen>();
					_loader.ShowAsInfiniteLoading();
					// Both events share one handler, so whichever fires first closes the loader
					// and detaches both subscriptions. A disconnect therefore also takes the
					// infinite loader down.
					GameManager.Instance.multiplayer.ghosts.RaceStartingEvent += HandleRaceStartingEvent;
					GameManager.Instance.server.Disconnected += HandleRaceStartingEvent;
					GameManager.Instance.multiplayer.ghosts.loadLevel();
				}
			}
		};
		// In a locked demo the difficulty stays at HARD, and the button offers the unlock flow
		// instead of cycling to the next level.
		DifficultyBtn.OnButtonUp += () =>
		{
			if(GameManager.Instance.DemoLockManager.IsGameLocked)
			{
				MainMenu.TryToUnlockGame();
			}
			else
			{
				GameManager.Instance.multiplayer.ghosts.NextMultiplayerDifficultyLevel();
				RefreshLabels();
			}
		};
		// This runs after the earlier assignment, so the label ends up reading 3 whatever
		// singleRaceModel.Laps holds.
		LapsLabel.text = "3";
		
		OnEnableAction = () => Refresh();
	}

	/// <summary>
	/// Uses the EventHandler signature so it can serve both RaceStartingEvent and
	/// server.Disconnected. It unsubscribes from both before closing the loader, so it runs once
	/// per start press.
	/// </summary>
	void HandleRaceStartingEvent (object sender, System.EventArgs e)
	{
		GameManager.Instance.multiplayer.ghosts.RaceStartingEvent -= HandleRaceStartingEvent;
		GameManager.Instance.server.Disconnected -= HandleRaceStartingEvent;
		_loader.CloseInfinite();
	}
	
	public void Refresh()
	{
		GameManager.Instance.multiplayer.ghosts.MultiplayerDifficulty =
			GameManager.Instance.DemoLockManager.IsGameLocked
			? ShipProfile.MULTIPAYER_DIFF_CATEGORY.HARD
			: GameManager.Instance.dummy.player.Current.getShipProfile().multiplayerDiffCategory;
		
		RefreshLabels();
		// Old slots are destroyed at once rather than at the end of the frame, so
		// TracksGrid.Reposition below lays out only the new children.
		foreach(var slot in _MultiplayerTrackSlots)
		{
			DestroyImmediate(slot.gameObject);	
		}
		_MultiplayerTrackSlots.Clear();
		
		GameObject currentTrackSlot = null;
		for(int trackIndex = 0; trackIndex < GameManager.Instance.tracks.Length; ++trackIndex)
		{
			Track track = GameManager.Instance.tracks[trackIndex];
			
			var go = NGUITools.AddChild(TracksGrid.gameObject, MultiplayerTrackSlotPrefab);
			// Zero-padded names such as 05 and 12 sort in index order when compared as text.
			go.name = trackIndex.ToString("D2");
			go.transform.localScale = Vector3.one * 0.6f;
			MultiplayerTrackSlot slot = go.GetComponent<MultiplayerTrackSlot>();
			slot.SetTrackSprite(track.TrackSpriteName);
			slot.SetTrackName(track.TrackDisplayedName);
			
			// Demo builds format prices with an empty format string; other builds use N0, which
			// adds group separators (1500 becomes 1,500 in an English culture).
			slot.HardCostLabel.text = GameManager.Instance.tracks[trackIndex].multiplayerHardPrice.ToString(GameManager.Instance.GameDeployType==GameType.Demo ? string.Empty : "N0");
			slot.SoftCostLabel.text = GameManager.Instance.tracks[trackIndex].multiplayerSoftPrice.ToString(GameManager.Instance.GameDeployType==GameType.Demo ? string.Empty : "N0");
			
			slot.TrackIndex = trackIndex;
			
			// track, slot and go are declared inside the loop, so each closure acts on its own
			// slot. A locked track shows the WinCupToUnlock popup and disables the start and back
			// buttons until it is dismissed; an unlocked track becomes current in both ghosts and
			// ghostDebug.
			Action selectTrack = ()=>
			{
				if (track.IsUnlocked == false)
				{
					MainMenu.EnableAllStartButtons(false);
					MainMenu.EnableAllBackButtons(false);
					InfoWindow.ShowLocalizedPopup(() =>
					{
						MainMenu.EnableAllStartButtons(true);
						MainMenu.EnableAllBackButtons(true);
						KeyBindingUnblock();
					},
                        WinCupToUnlock, "ok");
					return;
				}
				GameManager.Instance.multiplayer.ghosts.CurentTrackIndex = slot.TrackIndex;
				GameManager.Instance.multiplayer.ghostDebug.CurentTrackIndex = slot.TrackIndex;
				RefreshLabels();
				ScrollToSelected(go);
			};
			
			// A click on a locked track shows its own popup and returns before selectTrack runs,
			// so the start and back buttons stay enabled.
			slot.Button.OnButtonUp += () =>
			{
				if (track.IsUnlocked == false)
				{
                    InfoWindow.ShowLocalizedPopup(() => { }, "winCupToUnlock", "ok");
					return;
				}
				selectTrack();
			};
			
			slot.Button.SelectionChanged += HandleSelectionChanged;
			// Gaining selection, for example through key navigation, also selects the track, so
			// moving focus onto a slot changes CurentTrackIndex. The handler above scrolls on both
			// gain and loss of selection.
			slot.Button.SelectionChanged += (GameObject sender, bool isSelected) => { if(isSelected) selectTrack();};
			

			slot.SetActive(GameManager.Instance.multiplayer.ghosts.CurentTrackIndex == trackIndex);
			
			_MultiplayerTrackSlots.Add(slot);

			// Pressing up from any slot goes to the settings button. The first slot is registered
			// with the main menu; each later slot links left to the previous slot, which gets a
			// right link back to it.
			UIButtonKeys buttonKey = go.AddComponent<UIButtonKeys>();
			buttonKey.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
            if (trackIndex == 0)
            {
                MainMenu.SetTopToBottomReturnButton(go);
            }
			else
			{
				// _MultiplayerTrackSlots is filled in this same loop, so trackIndex-1 is the slot
				// added on the previous pass.
				buttonKey.selectOnLeft = _MultiplayerTrackSlots[trackIndex-1].GetComponent<UIButtonKeys>();
				UIButtonKeys buttonKeyRight = _MultiplayerTrackSlots[trackIndex-1].GetComponent<UIButtonKeys>();
				if (null != buttonKeyRight)
				{
					buttonKeyRight.selectOnRight = buttonKey;
				}
				else if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
				{
					UnityEngine.Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MultiplayerTrackSlots", trackIndex-1));
				}
			}
			
			if(GameManager.Instance.multiplayer.ghosts.CurentTrackIndex == trackIndex)
			{
				currentTrackSlot = go;
				// Gives the current track's slot UI focus and keeps it for the scroll that follows
				// layout.
				UICamera.selectedObject = go;
			}
			
			slot.SetUnlocked(track.isUnlocked);
			slot.SetStarLevel(GameManager.Instance.multiplayer.ghosts.trackComponents[trackIndex].RaceStars);
		}
		
		// Layout must be settled first, because ScrollToSelected reads the slot's world position.
		TracksGrid.Reposition();	
		ScrollToSelected(currentTrackSlot);
	}
	
	
	/// <summary>
	/// Reads the first-place prize for the current ghost settings; it is called again whenever the
	/// difficulty or the track changes.
	/// </summary>
	private void RefreshLabels()
	{
		DifficultyLabel.SetLocalizedText(GameManager.Instance.multiplayer.ghosts.MultiplayerDifficulty.ToString());
		int hardPrice = 0, softPrice = 0;
		GameManager.Instance.multiplayer.ghosts.GetFirstPrize(out hardPrice, out softPrice);
		HardPrize.text = hardPrice.ToString(GameManager.Instance.GameDeployType==GameType.Demo ? string.Empty : "N0");
		SoftPrize.text = softPrice.ToString(GameManager.Instance.GameDeployType==GameType.Demo ? string.Empty : "N0");
	}
	
	/// <summary>
	/// Converts the slot's world position into the grid parent's local space and springs the parent
	/// to the negated x, keeping its y and z; 13 is the spring strength. For example, a slot at
	/// local x 240 sends the panel toward x -240.
	/// </summary>
	private void ScrollToSelected(GameObject slot)
	{
		var slotPoint = slot.transform.position;
		var localSlotPoint = TracksGrid.transform.parent.InverseTransformPoint(slotPoint);

		SpringPanel.Begin(TracksGrid.transform.parent.gameObject, 
			new Vector3(-localSlotPoint.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 
			13);
	}
	
	void HandleSelectionChanged (GameObject sender, bool isSelected)
	{
		ScrollToSelected(sender);
	}
	
	private void KeyBindingBlock()
	{
		foreach(var keyBind in blockOnPopup)
		{
			if(null != keyBind)
			{
				keyBind.Block();
			}
		}
	}
	
	private void KeyBindingUnblock()
	{
		// Unblocking happens in a coroutine rather than inside the popup's close callback.
		StartCoroutine(DelayedKeyBindingUnblock());
	}
	
	private IEnumerator DelayedKeyBindingUnblock()
	{
		// Bindings come back 0.1 seconds after the close callback. Focus and scroll then return to
		// the current track's slot, which is still unlocked, because a locked pick never changes
		// CurentTrackIndex.
		yield return new WaitForSeconds(0.1f);
		foreach(var keyBind in blockOnPopup)
		{
			if(null != keyBind)
			{
				keyBind.Unblock();
			}
		}
        GameObject selectedUnlockedTrack = _MultiplayerTrackSlots[GameManager.Instance.multiplayer.ghosts.CurentTrackIndex].gameObject;
		ScrollToSelected(selectedUnlockedTrack);
		UICamera.selectedObject = selectedUnlockedTrack;
    }
}
