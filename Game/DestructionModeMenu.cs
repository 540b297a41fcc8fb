/*
 * Single-player destruction race setup screen: it shows difficulty and laps, starts the race and
 * builds a scrollable row of track slots. Refresh, handed to the base class as OnEnableAction,
 * destroys and recreates one slot per GameManager track. RefreshSlots then marks the current
 * track, scrolls to it and updates lock and star state. A click on a slot tries to buy a locked
 * track, asks the main menu to unlock the demo game, or makes the track current through
 * SetDestructionRace; all state lives in destructionRaceModel and GameManager.Instance.tracks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DestructionModeMenu : RefreshAfterActivate
{
    public MainMenu MainMenu;
    public HUDButton StartGameBtn;
    public HUDButton DifficultyBtn;
    public UILabel DifficultyLabel;
    public HUDButton LapsBtn;
    public UILabel LapsLabel;
    public GameObject TrackSlotPrefab;
    public UIGrid TracksGrid;
    public InfoWindow InfoWindow;
    public string WinCupToUnlock = "winCupToUnlock";

    public string UnlockTrackMsg = "doYouWantToUnlockTrackForDiamonds";

    /// <summary>
    /// Slots built by the last Refresh, matched to tracks by their TrackIndex; the list is cleared
    /// and refilled on each Refresh.
    /// </summary>
    List<TrackSlot> _trackSlots = new List<TrackSlot>();

    // Use this for initialization
    void Start()
    {
        this.DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.destructionRaceModel.CurrentDiffLevel.name);
        this.LapsLabel.text = GameManager.Instance.singlePlayer.destructionRaceModel.Laps.ToString();
        this.StartGameBtn.OnButtonUp += () =>
        {
            GameManager.Instance.singlePlayer.destructionRaceModel.loadLevel();
        };

        this.DifficultyBtn.OnButtonUp += () =>
        {
            // The label is re-read from the model after the change so it shows the new level.
            GameManager.Instance.singlePlayer.destructionRaceModel.NextDiffLevel();
            DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.destructionRaceModel.CurrentDiffLevel.name);
        };
        // Slot building is not done in Start; it runs through the base class's OnEnableAction.
        OnEnableAction = Refresh;

    }

    private void Refresh()
    {
        RefreshInfoWindow();
        foreach (var trackSlot in _trackSlots)
        {
            // DestroyImmediate removes the old slots at once, so the Reposition call later in this
            // method lays out only the new ones; Destroy would leave them as children until the
            // end of the frame.
            DestroyImmediate(trackSlot.gameObject);
        }
        _trackSlots.Clear();
        for (int i = 0; i < GameManager.Instance.tracks.Length; i++)
        {
            var track = GameManager.Instance.tracks[i];
            GameObject goSlot = NGUITools.AddChild(TracksGrid.gameObject, TrackSlotPrefab);
            // Two-digit names keep name order equal to index order; for example, 3 becomes "03"
            // and sorts before "10".
            goSlot.name = i.ToString("D2");
            goSlot.transform.localScale = Vector3.one * 0.6f;

            var slot = goSlot.GetComponent<TrackSlot>();
            slot.TrackIndex = i;
            slot.SetTrackSprite(track.TrackSpriteName);
            slot.SetTrackName(track.TrackDisplayedName);
            // World builds print the price with the default format (12500); other builds use N0,
            // which adds group separators (12,500 in an English culture).
            slot.HardCostLabel.text = GameManager.Instance.tracks[i].HardPrice.ToString(GameManager.Instance.GameDeployType == GameType.World ? string.Empty : "N0");
            slot.SoftCostLabel.text = GameManager.Instance.tracks[i].SoftPrice.ToString(GameManager.Instance.GameDeployType == GameType.World ? string.Empty : "N0");
            slot.SetStarLevel(GameManager.Instance.singlePlayer.destructionRaceModel.TrackComponents[i].RaceStars);
            slot.SetUnlocked(GameManager.Instance.DemoLockManager.IsGameLocked || track.IsUnlocked);
            slot.SetActive(GameManager.Instance.singlePlayer.destructionRaceModel.CurentTrackIndex == slot.TrackIndex);
            // Two handlers run on each click, and this first one acts only on a locked track by
            // going to BuyTrack. Because track is declared inside the loop, each closure keeps its
            // own track.
            slot.Button.OnButtonUp += () => { if (!track.IsUnlocked) BuyTrack(track); };
            slot.Button.OnButtonUp += () =>
            {
                // When both the game and this track are demo-locked, the click asks to unlock the
                // whole game instead of selecting the track.
                if (GameManager.Instance.DemoLockManager.IsGameLocked && GameManager.Instance.DemoLockManager.IsTrackLocked(slot.TrackIndex))
                {
                    MainMenu.TryToUnlockGame();
                    return;
                }
                if(!track.IsUnlocked) return;
                SetDestructionRace(slot);
            };
            // The button lock uses the same demo condition as the click handler above.
            slot.Button.Lock(GameManager.Instance.DemoLockManager.IsGameLocked && GameManager.Instance.DemoLockManager.IsTrackLocked(slot.TrackIndex));
            _trackSlots.Add(slot);
        }
        // Layout runs after every slot exists; RefreshSlots then scrolls to the current slot,
        // whose position depends on that layout.
        TracksGrid.Reposition();
        RefreshSlots();
    }

    private void SetDestructionRace(TrackSlot slot)
    {
        GameManager.Instance.singlePlayer.destructionRaceModel.CurentTrackIndex = slot.TrackIndex;
        RefreshInfoWindow();
        RefreshSlots();
    }

    private void RefreshInfoWindow()
    {
        LapsLabel.text = GameManager.Instance.singlePlayer.destructionRaceModel.Laps.ToString();
        DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.destructionRaceModel.CurrentDiffLevel.name);
    }

    private void RefreshSlots()
    {
        foreach (var slot in _trackSlots)
        {
            slot.SetActive(GameManager.Instance.singlePlayer.destructionRaceModel.CurentTrackIndex == slot.TrackIndex);
            if (GameManager.Instance.singlePlayer.destructionRaceModel.CurentTrackIndex == slot.TrackIndex)
            {
                ScrollToSelected(slot);
            }
            slot.SetUnlocked(GameManager.Instance.DemoLockManager.IsGameLocked || GameManager.Instance.tracks[slot.TrackIndex].IsUnlocked);
            slot.SetStarLevel(GameManager.Instance.singlePlayer.destructionRaceModel.TrackComponents[slot.TrackIndex].RaceStars);
        }

    }

    private void ScrollToSelected(TrackSlot slot)
    {
        Vector3 selectedPos = slot.transform.position;
        // The slot's world position is converted into the space of the grid's parent. Example: a
        // slot at local x 240 springs the parent to x -240, keeping y and z, with strength 13.
        Vector3 targetPos = TracksGrid.transform.parent.InverseTransformPoint(selectedPos);

        SpringPanel.Begin(TracksGrid.transform.parent.gameObject,
                    new Vector3(-targetPos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13f);
    }

    private void BuyTrack(Track track)
    {
        // Outside the World simple version a locked track cannot be bought: the player is told to
        // win a cup instead, and nothing else happens.
        if (!track.IsUnlocked && (GameManager.Instance.GameDeployType != GameType.World || !GameManager.Instance.IsSimpleVersion))
        {
            InfoWindow.ShowLocalizedPopup(() =>
            {
            }, WinCupToUnlock, "ok");
            return;
        }

        // In the World simple version the player confirms the purchase; on a successful buy the
        // slot at this track's index in tracks is marked active, while CurentTrackIndex stays
        // unchanged.
        if (GameManager.Instance.GameDeployType == GameType.World && GameManager.Instance.IsSimpleVersion)
        {
            MainMenu.PopupWindow.ShowLocalizedPopup(() =>
            {
                if (track.buy())
                {
                    _trackSlots.Find(sl => sl.TrackIndex == Array.IndexOf(GameManager.Instance.tracks, track)).SetActive(true);
                }
            }, () =>
            {
            }, UnlockTrackMsg);
        }
    }
}
