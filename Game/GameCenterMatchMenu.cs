/*
 * Builds a grid of track slots from GameManager's tracks, stores the picked track in
 * GameCenter.CurentTrackIndex and starts Game Center matchmaking for it. The start button, or an
 * AutostartGame flag seen in Refresh, runs ConnectToGameCenterGame. That method hooks three
 * GameCenter events, turns off MainMenu's disconnect handling and runs FindGame as a coroutine.
 * When matchmaking finishes, HandleGameCreated drops those hooks, shows an infinite loading screen
 * and loads the level. HandleRaceStartingEvent then closes that screen on race start or server
 * disconnect. If the loading screen finishes first, ForceGameStart starts the match. A cancelled
 * search drops the hooks and shows a popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCenterMatchMenu : RefreshAfterActivate
{
	/// <summary>
	/// Przycisk do przechodzenia do trybu rozgrywania wyścigu.
	/// </summary>
	public HUDButton StartGameBtn;
	/// <summary>
	/// Etykieta dla informacji o poziomie trudności wybranej trasy.
	/// </summary>
	public UILabel DifficultyLabel;
	public UILabel SoftPrize;
	public UILabel HardPrize;
	
	
	public UIGrid TracksGrid;
	
	public GameObject MultiplayerTrackSlotPrefab;
	/// <summary>
	/// Slots from the last Refresh, added in track order so that entry i belongs to track i; the
	/// keyboard links rely on this.
	/// </summary>
	private List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();
	
	public ConnectingPlayersMenu ConnectingPlayersMenu;
	
	public MultiplayerMainMenu MainMenu;
	
	public InfoWindow InfoWindow;
	
	private LoadingScreen _loader;

	public string CouldNotStartGameCenterMatch = "couldNotStartGameCenterMatch";
	// Use this for initialization
	private void Start ()
	{
		OnEnableAction = Refresh;
		// The lambda calls ConnectToGameCenterGame each time the button is released.
		StartGameBtn.OnButtonUp += () => {
			ConnectToGameCenterGame();
		};				
		
	}
	
	private void HandleCannotReasumeServerConection ()
	{
		// Turns back on the disconnect handling that ConnectToGameCenterGame turned off.
		MainMenu.ReactOnDisconect=true;
	}
		
	
	private void ForceGameStart()
	{
		GameManager.Instance.server.MultiplayerGame.ForceGameCenterGameStart();
	}
	
	private void HandleGameCreated(object sender,System.EventArgs e)
	{		
		UnsubscribeEvents();
		MainMenu.ReactOnDisconect=true;
		
		_loader=((GameObject)Instantiate(GameManager.Instance.LoadingScreenPrefab)).GetComponent<LoadingScreen>();
		// If the loading screen ends before GameStarting or a disconnect arrives, ForceGameStart
		// starts the match anyway.
		_loader.InfiniteLoadingFinished+=ForceGameStart;
		_loader.ShowAsInfiniteLoading();
		GameManager.Instance.multiplayer.GameCenter.GameStarting += HandleRaceStartingEvent;
		// A server disconnect also closes the loading screen, so it cannot stay up forever.
		GameManager.Instance.server.Disconnected+=HandleRaceStartingEvent;
		// An invited player gets the track from CheckLevel's callback, which stores the index
		// before loadLevel runs and clears WasInvited so the next match uses the grid's choice.
		if(GameManager.Instance.multiplayer.GameCenter.WasInvited)
			GameManager.Instance.multiplayer.GameCenter.CheckLevel((levelIndex)=>{
				GameManager.Instance.multiplayer.GameCenter.CurentTrackIndex=levelIndex;
				GameManager.Instance.multiplayer.GameCenter.loadLevel();
				GameManager.Instance.multiplayer.GameCenter.WasInvited=false;
			});
		else
			GameManager.Instance.multiplayer.GameCenter.loadLevel();
	}
	
	void HandleRaceStartingEvent (object sender, System.EventArgs e)
	{
		// Unhooks both triggers and the loader's finish handler before closing the screen, so
		// whichever event fires first closes it once and ForceGameStart no longer runs.
		GameManager.Instance.multiplayer.GameCenter.GameStarting -= HandleRaceStartingEvent;
		GameManager.Instance.server.Disconnected-=HandleRaceStartingEvent;
		_loader.InfiniteLoadingFinished-=ForceGameStart;
		_loader.CloseInfinite();
	}
	
	private void HandleQuitFromLobby(object sender,System.EventArgs e)
	{
		UnsubscribeEvents();
		MainMenu.ReactOnDisconect=true;
		// The empty callback means the popup only informs the player.
		InfoWindow.ShowLocalizedPopup (() => {
		}, CouldNotStartGameCenterMatch, "ok");
	}
	
	/// <summary>
	/// Drops every handler that ConnectToGameCenterGame hooks, so each attempt leaves none behind.
	/// </summary>
	void UnsubscribeEvents()
	{
		GameManager.Instance.multiplayer.GameCenter.FindGameFinished-=HandleGameCreated;
		GameManager.Instance.multiplayer.GameCenter.FindGameCancelled-=HandleQuitFromLobby;
		GameManager.Instance.multiplayer.GameCenter.CannotReasumeServerConection-=HandleCannotReasumeServerConection;
	}
	
	public void Refresh ()
	{
		
		// With no GameCenter object there is nothing to build, so the old slots stay.
		if(GameManager.Instance.multiplayer.GameCenter==null)
			return;

		#region GameCenter invitation Support

		if (GameManager.Instance.multiplayer.GameCenter.AutostartGame) {		
			// Clearing the flag first keeps a later Refresh from starting a second search.
			GameManager.Instance.multiplayer.GameCenter.AutostartGame = false;
			ConnectToGameCenterGame ();
		}
		
		#endregion

		RefreshInfoWindow ();
		
		foreach (MultiplayerTrackSlot slot in _MultiplayerTrackSlots) {
			// DestroyImmediate takes the old slots out of the grid at once, before Reposition lays
			// out the new ones.
			DestroyImmediate (slot.gameObject);
		}
		_MultiplayerTrackSlots.Clear ();
		
		GameObject slotToFocus = null;
		
		for (int trackIndex=0; trackIndex < GameManager.Instance.tracks.Length; trackIndex++) {
		
			Track track=GameManager.Instance.tracks [trackIndex];
			GameObject go = NGUITools.AddChild (TracksGrid.gameObject, MultiplayerTrackSlotPrefab);
			// Track 7 is named "07".
			go.name = trackIndex.ToString ("D2");
			go.transform.localScale = Vector3.one*0.6f;
			MultiplayerTrackSlot slot = go.GetComponent <MultiplayerTrackSlot>();
			slot.SetTrackSprite (track.TrackSpriteName);
			slot.SetTrackName (track.TrackDisplayedName);
			// For WorldPaid the price is formatted with an empty format string. Otherwise "N0"
			// adds group separators and drops decimals, so 12500 becomes "12,500".
			slot.HardCostLabel.text=GameManager.Instance.tracks[trackIndex].multiplayerHardPrice.ToString(GameManager.Instance.GameDeployType==GameType.WorldPaid?string.Empty:"N0");
			slot.SoftCostLabel.text=GameManager.Instance.tracks[trackIndex].multiplayerSoftPrice.ToString(GameManager.Instance.GameDeployType==GameType.WorldPaid?string.Empty:"N0");
			slot.TrackIndex = trackIndex;
			// slot and go are declared inside the loop body, so each closure keeps its own slot.
			// It stores the index and lights only the matching slot. It then updates the prizes
			// and scrolls to the slot.
			System.Action selectTrack=() => {
				GameManager.Instance.multiplayer.GameCenter.CurentTrackIndex = slot.TrackIndex;
				foreach (MultiplayerTrackSlot otherSlot in _MultiplayerTrackSlots) {
					otherSlot.SetActive (GameManager.Instance.multiplayer.GameCenter.CurentTrackIndex == otherSlot.TrackIndex);
						
				}
				RefreshInfoWindow ();
				ScrollToSelected (go);
			};
			slot.Button.OnButtonUp += () => {
				selectTrack();
			};
			
			slot.Button.SelectionChanged += HandleSelectionChanged;
			// A selection change always scrolls through HandleSelectionChanged, but it picks the
			// track only when the slot becomes selected.
			slot.Button.SelectionChanged += (GameObject sender,bool isSelected) => {
				if (isSelected) {
					//process selection only when user (not scroll process) chose it
					selectTrack();
				}
			};
			slot.SetActive (GameManager.Instance.multiplayer.GameCenter.CurentTrackIndex == trackIndex);
			if (GameManager.Instance.multiplayer.GameCenter.CurentTrackIndex == trackIndex) {
				slotToFocus = go;
				UICamera.selectedObject = go;
			}
			slot.SetUnlocked (track.isUnlocked);
			// trackComponents must have an entry for each index of tracks.
			slot.SetStarLevel (GameManager.Instance.multiplayer.GameCenter.trackComponents [trackIndex].RaceStars);
			
			_MultiplayerTrackSlots.Add (slot);

			#region configure keyboard navigation

			// Each new slot links left to the one before it and that one links right back, and every
			// slot points up to the settings button.
			UIButtonKeys keyBtn = go.AddComponent <UIButtonKeys>();
			keyBtn.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
			if (trackIndex == 0) {
				MainMenu.SetTopToBottomReturnButton(go);
			} else {
				// The previous entry has the same index minus one because slots are added in track
				// order.
				keyBtn.selectOnLeft = _MultiplayerTrackSlots[trackIndex-1].GetComponent<UIButtonKeys>();
				UIButtonKeys prevKeyBtn=_MultiplayerTrackSlots[trackIndex-1].GetComponent<UIButtonKeys>();
				if(null!=prevKeyBtn)
				{
					prevKeyBtn.selectOnRight=keyBtn;
				} else if(GameManager.Instance.GameDeployType==GameType.WorldPaid){
					Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]","MultiplayerTrackSlots",trackIndex-1));
				}
			}
			
			#endregion

		}
		// The grid is laid out before scrolling so the focused slot's position is final.
		TracksGrid.Reposition ();
		ScrollToSelected (slotToFocus);
	}
	
	private void RefreshInfoWindow ()
	{
		DifficultyLabel.SetLocalizedText (GameManager.Instance.dummy.player.Current.getShipProfile().multiplayerDiffCategory.ToString());
		
		int hard = 0;
		int soft = 0;
		GameManager.Instance.multiplayer.GameCenter.GetFirstPrize (out hard, out soft);
		SoftPrize.text = soft.ToString (GameManager.Instance.GameDeployType==GameType.WorldPaid?string.Empty:"N0");
		HardPrize.text = hard.ToString (GameManager.Instance.GameDeployType==GameType.WorldPaid?string.Empty:"N0");

	}
	
	private void ScrollToSelected (GameObject slot)
	{
		Vector3 selectedSlotPos = slot.transform.position;
		// The slot's position in the panel's local space. The panel springs to minus its x, so the
		// slot reaches the panel's origin horizontally while y and z stay. The spring strength is
		// 13.
		Vector3 positionInPanel = TracksGrid.transform.parent.InverseTransformPoint (selectedSlotPos);
		SpringPanel.Begin (TracksGrid.transform.parent.gameObject, new Vector3 (-positionInPanel.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13);
	}
	
	/// <summary>
	/// Each call unsubscribes first, so pressing the button twice before a result arrives runs the
	/// handlers once.
	/// </summary>
	public void ConnectToGameCenterGame ()
	{
		UnsubscribeEvents();
		GameManager.Instance.multiplayer.GameCenter.FindGameFinished+=HandleGameCreated;
		GameManager.Instance.multiplayer.GameCenter.FindGameCancelled+=HandleQuitFromLobby;
		GameManager.Instance.multiplayer.GameCenter.CannotReasumeServerConection+=HandleCannotReasumeServerConection;
		MainMenu.ReactOnDisconect=false;
		// Matchmaking uses the track index stored at the time of the call.
		StartCoroutine (GameManager.Instance.multiplayer.GameCenter.FindGame(GameManager.Instance.multiplayer.GameCenter.CurentTrackIndex));
	}
	
	private void HandleSelectionChanged (GameObject sender, bool isSelected)
	{
		ScrollToSelected (sender);
	}
	
}
