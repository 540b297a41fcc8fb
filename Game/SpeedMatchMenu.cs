/*
 * Builds the speed-match menu, with one selectable slot per track, and starts a match once the
 * player can pay and the lobby opens. Refresh runs each time the menu is enabled. It destroys and
 * rebuilds the slots, wires their selection and key navigation, and scrolls the grid's panel to
 * the current track. Picking a slot writes the shared speedMatch.CurentTrackIndex and raises
 * TrackSelected, which SpeedMatchRanking.init subscribes to. The start button subscribes to lobby
 * events for one session, and the first QuitFromLobby or GameCreated removes both handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SpeedMatchMenu : RefreshAfterActivate
{
    public HUDButton StartGameBtn;
    public UIGrid TracksGrid;
    public GameObject MultiplayerTrackSlotPrefab;
    public ConnectingPlayersMenu ConnectingPlayersMenu;
    public MultiplayerMainMenu MainMenu;
    public InfoWindow infoWindow;
    public int DifficultLevel;
    /// <summary>
    /// Called with a track's displayed name and its index in GameManager.Instance.tracks whenever a
    /// slot is picked.
    /// </summary>
    public delegate void OnTrackSelected(string name, int id);
    public OnTrackSelected TrackSelected;

    /// <summary>
    /// Filled in track order, so entry i always belongs to track i, which the left/right key wiring
    /// depends on.
    /// </summary>
    private List<MultiplayerTrackSlot> _MultiplayerTrackSlots = new List<MultiplayerTrackSlot>();

    /// <summary>
    /// Null entries are skipped by both blocking and unblocking.
    /// </summary>
    public UIButtonKeyBinding[] blockOnPopup = new UIButtonKeyBinding[0];
    [HideInInspector]
    public string UnlockTrackMsg = "doYouWantToUnlockTrackForDiamonds";

    private void Start()
    {
        // Setting this in Start makes every later enable rebuild the slot list.
        OnEnableAction = Refresh;
        ConnectingPlayersMenu.gameType = global::ConnectingPlayersMenu.multGameType.chinaRace;
        StartGameBtn.OnButtonUp += () =>
        {
            // Both currencies are checked. The big cost is compared against BigPoints and the
            // small cost against SmallPoints, and falling short in either one blocks the start.
            if (GameManager.Instance.dummy.player.BigPoints <
                GameManager.Instance.multiplayer.speedMatch.GetDifficultyCost(true) ||
                GameManager.Instance.dummy.player.SmallPoints <
                GameManager.Instance.multiplayer.speedMatch.GetDifficultyCost(false))
            {
                // The shortfall is passed small first and big second, for example a small cost of
                // 100 with 40 held gives 60. The other amount can be zero or negative when only
                // one currency is short.
                GameManager.Instance.dummy.player.OnInsufficientFounds(new InsuficientFoundsEventArgs(
                    GameManager.Instance.multiplayer.speedMatch.GetDifficultyCost(false) -
                    GameManager.Instance.dummy.player.SmallPoints,
                    GameManager.Instance.multiplayer.speedMatch.GetDifficultyCost(true) -
                    GameManager.Instance.dummy.player.BigPoints));
            }
            else if (ConnectingPlayersMenu.Show())
            {
                // Runs only when ConnectingPlayersMenu.Show returns true, so nothing is loaded or
                // subscribed if the lobby could not be shown.
                GameManager.Instance.multiplayer.speedMatch.GenerateBotsToNextMatch();
                GameManager.Instance.multiplayer.speedMatch.loadLevel();
                RuntimeUtils.TweenHierarchy(gameObject, false, 0);
                // These handlers are removed again in UnsubscribeEvents, so repeated presses
                // across sessions do not stack duplicate subscriptions.
                GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
                GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
            }
        };
    }

    public void SetRaceDiff(int diff)
    {
        GameManager.Instance.multiplayer.speedMatch.DifficultLevel = diff;
    }

    /// <summary>
    /// Compares the selected ship's multiplayer category with this component's own DifficultLevel
    /// field, which SetRaceDiff does not change.
    /// </summary>
    private bool HaveGoodShip()
    {
        var playerShipCategory =
            (int) GameManager.Instance.dummy.player.Selected.getShipProfile().multiplayerDiffCategory;

        if (playerShipCategory != DifficultLevel) return false;

        return true;
    }

    private void HandleGameCreated(object sender, EventArgs e)
    {
        UnsubscribeEvents();
    }

    private void HandleQuitFromLobby(object sender, EventArgs e)
    {
        UnsubscribeEvents();
        // Leaving the lobby shows the menu hierarchy that the start button hid.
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
        foreach (var slot in _MultiplayerTrackSlots)
        {
            // DestroyImmediate removes the old slots at once, so the grid holds only the new ones
            // when Reposition runs below.
            DestroyImmediate(slot.gameObject);
        }
        _MultiplayerTrackSlots.Clear();

        GameObject initialSlot = null;

        for (var i = 0; i < GameManager.Instance.tracks.Length; i++)
        {
            var track = GameManager.Instance.tracks[i];
            var go = NGUITools.AddChild(TracksGrid.gameObject, MultiplayerTrackSlotPrefab);
            // Zero-padded names such as 03 keep name order the same as index order for up to 100
            // tracks.
            go.name = i.ToString("D2");
            go.transform.localScale = Vector3.one * 0.6f;
            var slot = go.GetComponent<MultiplayerTrackSlot>();
            slot.SetTrackSprite(track.TrackSpriteName);
            slot.SetTrackName(track.TrackDisplayedName);
            // WhaleApp builds use the default number format, while other builds use N0 group
            // separators, for example 12500 becomes 12,500 in an English culture.
            slot.HardCostLabel.text = GameManager.Instance.tracks[i].multiplayerHardPrice.ToString(GameManager.Instance.GameDeployType == GameType.WhaleApp ? string.Empty : "N0");
            slot.SoftCostLabel.text = GameManager.Instance.tracks[i].multiplayerSoftPrice.ToString(GameManager.Instance.GameDeployType == GameType.WhaleApp ? string.Empty : "N0");
            slot.TrackIndex = i;
            // Overwritten by SetUnlocked(track.isUnlocked) further down the loop, and both are
            // overwritten by RefreshSlots, which unlocks every slot.
            slot.SetUnlocked(true);
            slot.SetActive(GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == slot.TrackIndex);
            // slot and go are declared inside the loop, so each closure captures its own slot
            // rather than the last one.
            Action selectTrack = () =>
            {
                // Writing the shared index first lets the loop below mark exactly one slot active.
                GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex = slot.TrackIndex;

                foreach (var foundSlot in _MultiplayerTrackSlots)
                {
                    foundSlot.SetActive(GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == foundSlot.TrackIndex);
                }

                RefreshInfoWindow();
                ScrollToSelected(go);
                TrackSelected(GameManager.Instance.tracks[slot.TrackIndex].TrackDisplayedName, slot.TrackIndex);
            };
            // This handler scrolls on every selection change, including deselection, while the
            // next one changes the track only when the slot becomes selected.
            slot.Button.SelectionChanged += HandleSelectionChanged;
            slot.Button.SelectionChanged += (sender, isSelected) =>
            {
                if (isSelected)
                {
                    selectTrack();
                }
            };
            slot.Button.OnButtonUp += () =>
            {
                selectTrack();
            };
            slot.SetActive(GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == i);
            slot.SetUnlocked(track.isUnlocked);
            slot.SetStarLevel(GameManager.Instance.multiplayer.speedMatch.trackComponents[i].RaceStars);
            _MultiplayerTrackSlots.Add(slot);

            // Up from any slot leads to the settings button. Left and right chain neighbouring
            // slots, and the first slot is registered as the main menu's return target.
            var uibk = go.AddComponent<UIButtonKeys>();
            uibk.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
            if (i == 0) 
            {
                MainMenu.SetTopToBottomReturnButton(go);
            }
            else
            {
                uibk.selectOnLeft = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();

                var foundUIBK = _MultiplayerTrackSlots[i - 1].GetComponent<UIButtonKeys>();
                if (null != foundUIBK)
                {
                    foundUIBK.selectOnRight = uibk;
                }
                else if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
                {
                    Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MultiplayerTrackSlots", i - 1));
                }
            }

            // The slot matching the current index receives UI focus and is remembered for the
            // final scroll.
            if (GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == i)
            {
                initialSlot = go;
                UICamera.selectedObject = go;
            }
        }

        // Reposition comes before the scrolls, so they use the slots' final grid positions.
        TracksGrid.Reposition();

        RefreshSlots();

        ScrollToSelected(initialSlot);
    }

    private void RefreshInfoWindow()
    {
    }

    /// <summary>
    /// Converts the slot's world position into the panel parent's local space and springs the panel
    /// so that x becomes the negative of the slot's x, which brings the slot to the panel's origin.
    /// For example, a slot at local x 240 gives a target x of -240, with y and z kept and a spring
    /// strength of 13.
    /// </summary>
    private void ScrollToSelected(GameObject slot)
    {
        var slotWorldPosition = slot.transform.position;
        var parent = TracksGrid.transform.parent;
        var inParentPos = parent.InverseTransformPoint(slotWorldPosition);

        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, new Vector3(-inParentPos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13f);
    }

    private void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        ScrollToSelected(sender);
    }

    /// <summary>
    /// Blocks every non-null binding in blockOnPopup, and KeyBindingUnblock later reverses this.
    /// </summary>
    private void KeyBindingBlock()
    {
        foreach (UIButtonKeyBinding keyBind in blockOnPopup)
        {
            if (null != keyBind)
            {
                keyBind.Block();
            }
        }
    }

    private void RefreshSlots()
    {
        foreach (var slot in _MultiplayerTrackSlots)
        {
            slot.SetActive(GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == slot.TrackIndex);
            if (GameManager.Instance.multiplayer.speedMatch.CurentTrackIndex == slot.TrackIndex)
            {
                // Uses the TrackSlot overload, which does the same scroll math as the GameObject
                // version.
                ScrollToSelected(slot);
            }
            slot.SetUnlocked(true);
        }
    }

    private void ScrollToSelected(TrackSlot slot)
    {
        var slotWorldPosition = slot.transform.position;
        var parent = TracksGrid.transform.parent;
        var inParentPos = parent.InverseTransformPoint(slotWorldPosition);

        SpringPanel.Begin(TracksGrid.transform.parent.gameObject, new Vector3(-inParentPos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13f);
    }

    private void KeyBindingUnblock()
    {
        StartCoroutine(DelayedKeyBindingUnblock());
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the unblock waits 0.1 seconds of game time and is held
    /// back for as long as Time.timeScale is zero.
    /// </summary>
    private IEnumerator DelayedKeyBindingUnblock()
    {
        yield return new WaitForSeconds(0.1f);
        foreach (UIButtonKeyBinding keyBind in blockOnPopup)
        {
            if (null != keyBind)
            {
                keyBind.Unblock();
            }
        }
    }

    private void BuyTrack(Track track)
    {
        MainMenu.PopupWindow.ShowLocalizedPopup(() =>
        {
            if (track.buy())
            {
                // The slot is found by the track's position in GameManager.Instance.tracks,
                // matching the TrackIndex assigned in Refresh. Nothing changes unless track.buy()
                // reports success.
                var foundSlot = _MultiplayerTrackSlots.Find(sl => sl.TrackIndex == Array.IndexOf(GameManager.Instance.tracks, track));
                foundSlot.SetUnlocked(true);
            }
        }, () =>
        {
        }, UnlockTrackMsg);
    }
}
