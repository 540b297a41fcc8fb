/*
 * Lets the player pick a single-player race type, difficulty and track, then start or unlock that
 * track. Each of the three race models under GameManager.Instance.singlePlayer keeps its own track
 * index, difficulty and laps. CurrentRaceType picks which model the labels, highlighted slot, star
 * levels and start button use, and it is saved to preferences on every assignment. Refresh,
 * registered as the base class's OnEnableAction, rebuilds one TrackSlot per entry in
 * GameManager.Instance.tracks, so list position, TrackIndex and tracks index stay equal. Locked
 * tracks go through BuyTrack, which blocks the start button's key binding until a delayed unblock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SingleRaceMenu : RefreshAfterActivate
{
    /// <summary>
    /// Values run 0 to 2 in this order; ChangeRaceType cycles by incrementing, so inserting or
    /// reordering members changes both the cycle and the saved integers.
    /// </summary>
    public enum SingleRaceType : byte
    {
        SingleRace,
        DestructionRace,
        EliminationRace
    }

    public string WinCupToUnlock = "winCupToUnlock";
    public string UnlockTrackMsg = "doYouWantToUnlockTrackForDiamonds";
    public MainMenu MainMenu;
    public HUDButton StartGameBtn;
    public HUDButton DifficultyBtn;
    public HUDButton RaceTypeBtn;
    public UILabel RaceTypeLabel;
    public UILabel DifficultyLabel;
    public HUDButton LapsBtn;
    public UILabel LapsLabel;
    public GameObject TrackSlotPrefab;
    public UIGrid TracksGrid;
    public InfoWindow InfoWindow;

    private SingleRaceType _currentRaceType;
    private List<TrackSlot> _trackSlots = new List<TrackSlot>();

    public SingleRaceType CurrentRaceType
    {
        get
        {
            return _currentRaceType;
        }
        // Every assignment is persisted, including the out-of-range value ChangeRaceType sets just
        // before wrapping around.
        set
        {
            _currentRaceType = value;
            PreferencesWrapper.savePropery("singleRaceRaceType", (int)_currentRaceType);
        }
    }

    void Start()
    {
        // Defaults to SingleRace when nothing is saved; a stored value outside 0–2 takes the else
        // branch below and matches no case of the start-button switch.
        CurrentRaceType = (SingleRaceType)PreferencesWrapper.loadIntPropery("singleRaceRaceType", (int)SingleRaceType.SingleRace);

        if (CurrentRaceType == SingleRaceType.SingleRace)
        {
            DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.singleRaceModel.CurrentDiffLevel.name);
            LapsLabel.text = GameManager.Instance.singlePlayer.singleRaceModel.Laps.ToString();
        }
        else if (CurrentRaceType == SingleRaceType.DestructionRace)
        {
            DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.destructionRaceModel.CurrentDiffLevel.name);
            LapsLabel.text = GameManager.Instance.singlePlayer.destructionRaceModel.Laps.ToString();
        }
        else
        {
            DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.eliminationRaceModel.CurrentDiffLevel.name);
            LapsLabel.text = GameManager.Instance.singlePlayer.eliminationRaceModel.Laps.ToString();
        } 
        RaceTypeLabel.SetLocalizedText(CurrentRaceType.ToString());

        // Loads the current type's track when it is unlocked; otherwise the track is routed to
        // BuyTrack instead of loading.
        StartGameBtn.OnButtonUp +=
            () => 
            { 
                switch (CurrentRaceType)
                {
                    case SingleRaceType.SingleRace:
                        if (!GameManager.Instance.singlePlayer.singleRaceModel.CurrentTrack.IsUnlocked)
                        {
                            BuyTrack(GameManager.Instance.singlePlayer.singleRaceModel.CurrentTrack);
                        }
                        else
                        {
                            GameManager.Instance.singlePlayer.singleRaceModel.loadLevel();
                        }
                        break;

                    case SingleRaceType.EliminationRace:
                        if (!GameManager.Instance.singlePlayer.eliminationRaceModel.CurrentTrack.IsUnlocked)
                        {
                            BuyTrack(GameManager.Instance.singlePlayer.eliminationRaceModel.CurrentTrack);
                        }
                        else
                        {
                            GameManager.Instance.singlePlayer.eliminationRaceModel.loadLevel();
                        }
                        break;

                    case SingleRaceType.DestructionRace:
                        if (!GameManager.Instance.singlePlayer.destructionRaceModel.CurrentTrack.IsUnlocked)
                        {
                            BuyTrack(GameManager.Instance.singlePlayer.destructionRaceModel.CurrentTrack);
                        }
                        else
                        {
                            GameManager.Instance.singlePlayer.destructionRaceModel.loadLevel();
                        }
                        break;


                }
            };


        // Only the difficulty label is updated here; the laps label keeps its value until
        // RefreshInfoWindow runs.
        DifficultyBtn.OnButtonUp +=
            () =>
            {
                if (CurrentRaceType == SingleRaceType.SingleRace)
                {
                    GameManager.Instance.singlePlayer.singleRaceModel.NextDiffLevel();
                    DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.singleRaceModel.CurrentDiffLevel.name);
                }
                else if (CurrentRaceType == SingleRaceType.DestructionRace)
                {
                    GameManager.Instance.singlePlayer.destructionRaceModel.NextDiffLevel();
                    DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.destructionRaceModel.CurrentDiffLevel.name);
                }
                else
                {
                    GameManager.Instance.singlePlayer.eliminationRaceModel.NextDiffLevel();
                    DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.eliminationRaceModel.CurrentDiffLevel.name); 
                }
            };

        RaceTypeBtn.OnButtonUp +=
            () =>
            {
                ChangeRaceType();
                RefreshInfoWindow();
            };

        // Start builds no track slots itself; Refresh runs through this action.
        OnEnableAction = Refresh;
    }

    void Refresh()
    {
        RefreshInfoWindow();

        // DestroyImmediate removes the old slots at once, so the grid repositioned below sees only
        // the new children; Destroy would leave them until the end of the frame.
        foreach (var item in _trackSlots)
        {
            DestroyImmediate(item.gameObject);
        }
        _trackSlots.Clear();

        for (int i = 0; i < GameManager.Instance.tracks.Length; i++)
        {
            var track = GameManager.Instance.tracks[i];
            var slotObject = NGUITools.AddChild(TracksGrid.gameObject, TrackSlotPrefab);
            // Zero-padded names such as "03" for index 3 keep alphabetic order equal to index
            // order for up to 100 tracks.
            slotObject.name = i.ToString("D2");
            slotObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            var slot = slotObject.GetComponent<TrackSlot>();
            slot.TrackIndex = i;
            slot.SetTrackSprite(track.TrackSpriteName);
            slot.SetTrackName(track.TrackDisplayedName);
            // World-free builds pass an empty format and get the plain number. Other builds use
            // "N0", which adds group separators with no decimals, e.g. 12500 becomes "12,500"
            // under an English culture.
            slot.HardCostLabel.text = GameManager.Instance.tracks[i].HardPrice.ToString((GameManager.Instance.GameDeployType == GameType.WorldFree)? string.Empty : "N0");
            slot.SoftCostLabel.text = GameManager.Instance.tracks[i].SoftPrice.ToString((GameManager.Instance.GameDeployType == GameType.WorldFree) ? string.Empty : "N0");
            // Stars start from the single-race model whatever the type; RefreshSlots at the end
            // overwrites them with the saved stars for the current type.
            slot.SetStarLevel(GameManager.Instance.singlePlayer.singleRaceModel.TrackComponents[i].RaceStars);
            // A demo-locked game shows every slot as unlocked; the button lock below marks the
            // demo-restricted ones instead.
            slot.SetUnlocked(GameManager.Instance.DemoLockManager.IsGameLocked || track.IsUnlocked);


            // Shared by a press and by gaining selection, so moving onto a slot with keys or a pad
            // selects it just as a click does.
            System.Action selectTrack = () =>
            {
                if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
                {
                    // In the paid build a locked track is not selected; start and back buttons
                    // stay disabled until the popup is confirmed.
                    if (!track.IsUnlocked)
                    {
                        MainMenu.EnableAllStartButtons(false);
                        MainMenu.EnableAllBackButtons(false);
                        InfoWindow.ShowLocalizedPopup(
                            () =>
                            {
                                MainMenu.EnableAllStartButtons(true);
                                MainMenu.EnableAllBackButtons(true);
                                StartButtonUnblock();
                            }, WinCupToUnlock, "ok");
                    }
                    else
                    {
                        // All three models get the same track index, so switching race type keeps
                        // the chosen track.
                        SetDestructionRace(slot);
                        SetEliminationRace(slot);
                        SetSingleRace(slot);
                    }
                }
                else
                {
                    // The free build sets the track index of all three race models, and does it
                    // before any lock check.
                    SetDestructionRace(slot);
                    SetEliminationRace(slot);
                    SetSingleRace(slot);

                    if (GameManager.Instance.DemoLockManager.IsGameLocked
                        && GameManager.Instance.DemoLockManager.IsTrackLocked(slot.TrackIndex))
                    {
                        MainMenu.TryToUnlockGame();
                        return;
                    }

                    if (!track.isUnlocked)
                    {
                        return;
                    }
                }
            };

            // Handlers run in the order they were added, so the buy attempt for a locked track
            // comes before the selection logic.
            slot.Button.OnButtonUp +=
                () =>
                {
                    if (!track.IsUnlocked)
                    {
                        BuyTrack(track);
                    }
                };

            slot.Button.OnButtonUp +=
                () =>
                {
                    selectTrack();
                };

            slot.Button.SelectionChanged += HandleSelectionChanged;
            slot.Button.SelectionChanged +=
                (sender, isSelected) =>
                {
                    if (isSelected)
                    {
                        selectTrack();
                    }
                };

            slot.Button.Lock(GameManager.Instance.DemoLockManager.IsGameLocked 
                             && GameManager.Instance.DemoLockManager.IsTrackLocked(slot.TrackIndex));


            _trackSlots.Add(slot);

            // Up from any slot goes to the settings button. Left and right chain neighbouring
            // slots, which works because _trackSlots was cleared and filled in index order, so
            // _trackSlots[i - 1] is the previous slot.
            var btnKey = slotObject.AddComponent<UIButtonKeys>();
            btnKey.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();

            if (i == 0)
            {
                MainMenu.SetTopToBottomReturnButton(slotObject);
            }
            else
            {
                btnKey.selectOnLeft = _trackSlots[i - 1].GetComponent<UIButtonKeys>();
                _trackSlots[i - 1].GetComponent<UIButtonKeys>().selectOnRight = btnKey;
            }

            // The initial highlight and selection follow the single-race model's track;
            // RefreshSlots below re-highlights by the current type's model.
            if (GameManager.Instance.singlePlayer.singleRaceModel.CurentTrackIndex == slot.TrackIndex)
            {
                slot.SetActive(true);
                UICamera.selectedObject = slot.gameObject;
            }
            else
            {
                slot.SetActive(false);
            }
        }
        TracksGrid.Reposition();

        RefreshSlots();
    }

    /// <summary>
    /// Each setter updates one model, then refreshes labels and slots. selectTrack's three calls
    /// therefore refresh three times, with the single-race call last.
    /// </summary>
    private void SetSingleRace(TrackSlot slot)
    {
        GameManager.Instance.singlePlayer.singleRaceModel.CurentTrackIndex = slot.TrackIndex;
        RefreshInfoWindow();
        RefreshSlots();
    }

    private void SetDestructionRace(TrackSlot slot)
    {
        GameManager.Instance.singlePlayer.destructionRaceModel.CurentTrackIndex = slot.TrackIndex;
        RefreshInfoWindow();
        RefreshSlots();
    }

    private void SetEliminationRace(TrackSlot slot)
    {
        GameManager.Instance.singlePlayer.eliminationRaceModel.CurentTrackIndex = slot.TrackIndex;
        RefreshInfoWindow();
        RefreshSlots();
    }

    /// <summary>
    /// Labels come from the model of the current type; a type outside the enum updates only the
    /// race-type label.
    /// </summary>
    private void RefreshInfoWindow()
    {
        RaceTypeLabel.SetLocalizedText(CurrentRaceType.ToString());
        switch (CurrentRaceType)
        {
            case SingleRaceType.SingleRace:
                LapsLabel.text = GameManager.Instance.singlePlayer.singleRaceModel.Laps.ToString();
                DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.singleRaceModel.CurrentDiffLevel.name);
                break;
            case SingleRaceType.DestructionRace:
                LapsLabel.text = GameManager.Instance.singlePlayer.destructionRaceModel.Laps.ToString();
                DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.destructionRaceModel.CurrentDiffLevel.name);
                break;
            case SingleRaceType.EliminationRace:
                LapsLabel.text = GameManager.Instance.singlePlayer.eliminationRaceModel.Laps.ToString();
                DifficultyLabel.SetLocalizedText(GameManager.Instance.singlePlayer.eliminationRaceModel.CurrentDiffLevel.name);
                break;
        }
    }

    /// <summary>
    /// For each slot, when its TrackIndex equals the current model's track index, it is highlighted
    /// and scrolled to. It shows as unlocked when the game is demo-locked or the track is unlocked,
    /// and its saved stars are reloaded.
    /// </summary>
    private void RefreshSlots()
    {
        foreach (var slot in _trackSlots)
        {
            var tmpSlot = slot;
            switch (CurrentRaceType)
            {
                case SingleRaceType.SingleRace:
                    tmpSlot.SetActive(GameManager.Instance.singlePlayer.singleRaceModel.CurentTrackIndex == tmpSlot.TrackIndex);
                    if (GameManager.Instance.singlePlayer.singleRaceModel.CurentTrackIndex == tmpSlot.TrackIndex)
                    {
                        ScrollToSelected(tmpSlot);
                    }
                    break;
                case SingleRaceType.DestructionRace:
                    tmpSlot.SetActive(GameManager.Instance.singlePlayer.destructionRaceModel.CurentTrackIndex == tmpSlot.TrackIndex);
                    if (GameManager.Instance.singlePlayer.destructionRaceModel.CurentTrackIndex == tmpSlot.TrackIndex)
                    {
                        ScrollToSelected(tmpSlot);
                    }
                    break;
                case SingleRaceType.EliminationRace:
                    tmpSlot.SetActive(GameManager.Instance.singlePlayer.eliminationRaceModel.CurentTrackIndex == tmpSlot.TrackIndex);
                    if (GameManager.Instance.singlePlayer.eliminationRaceModel.CurentTrackIndex == tmpSlot.TrackIndex)
                    {
                        ScrollToSelected(tmpSlot);
                    }
                    break;
            }

            tmpSlot.SetUnlocked(GameManager.Instance.DemoLockManager.IsGameLocked 
                || GameManager.Instance.tracks[tmpSlot.TrackIndex].IsUnlocked);

            SetStarLevel(tmpSlot.TrackIndex);
        }
    }

    /// <summary>
    /// Converts the slot's world position into the space of the grid's parent, then springs that
    /// parent horizontally to the negated x while keeping y and z. A slot at local x 300 gives a
    /// target x of -300; 13 is the strength passed to SpringPanel.
    /// </summary>
    private void ScrollToSelected(TrackSlot slot)
    {
        var slotWorldPos = slot.transform.position;
        var trackTableLocalPos = TracksGrid.transform.parent.InverseTransformPoint(slotWorldPos);
        SpringPanel.Begin(
            TracksGrid.transform.parent.gameObject,
            new Vector3(-trackTableLocalPos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13f);
    }

    private void ChangeRaceType()
    {
        // Trace from EliminationRace (2): the increment sets 3, which is saved, then fails the
        // bound check and is replaced by SingleRace (0), which is saved again.
        CurrentRaceType += 1;
        if (CurrentRaceType > SingleRaceType.EliminationRace)
        {
            CurrentRaceType = SingleRaceType.SingleRace;
        }

        for (int i = 0; i < _trackSlots.Count; i++)
        {
            SetStarLevel(i);
        }
        // Highlight and scroll follow the new type's track, the one the start button loads.
        RefreshSlots();
    }

    private void SetStarLevel(int trackIndex)
    {
        // The key joins track name, model name and a stars suffix; a track named "Canyon" in
        // single race gives "CanyonSingleRaceModelsingleRaceStars". trackIndex indexes both
        // GameManager.Instance.tracks and _trackSlots, which Refresh builds aligned.
        string raceStarsKey = string.Empty;

        switch (CurrentRaceType)
        {
            case SingleRaceType.SingleRace:
                raceStarsKey = string.Format("{0}{1}{2}", GameManager.Instance.tracks[trackIndex].name, "SingleRaceModel", "singleRaceStars");
                break;
            case SingleRaceType.DestructionRace:
                raceStarsKey = string.Format("{0}{1}{2}", GameManager.Instance.tracks[trackIndex].name, "DestructionRaceModel", "destructionRaceStars");
                break;
            case SingleRaceType.EliminationRace:
                raceStarsKey = string.Format("{0}{1}{2}", GameManager.Instance.tracks[trackIndex].name, "EliminationRaceModel", "eliminationRaceStars");
                break;
        }

        _trackSlots[trackIndex].SetStarLevel(PreferencesWrapper.loadIntPropery(raceStarsKey));
    }

    /// <summary>
    /// Scrolls on both selection and deselection, since isSelected is ignored; the sender must
    /// carry a TrackSlot.
    /// </summary>
    private void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        var slot = sender.GetComponent<TrackSlot>();
        ScrollToSelected(slot);
    }
    
    private void BuyTrack(Track track)
    {
        // The start button's key binding, when present, is blocked here and unblocked by
        // StartButtonUnblock when a popup is confirmed. Declining the purchase popup runs an empty
        // callback, so no unblock is scheduled on that path.
        UIButtonKeyBinding startButtonBinding = StartGameBtn.GetComponent<UIButtonKeyBinding>();
        if (null != startButtonBinding)
        {
            startButtonBinding.Block();
        }

        // Paid builds, and free builds that are not the simple version, only show the
        // WinCupToUnlock message; only a simple free build offers to buy the track.
        if (!track.IsUnlocked && (GameManager.Instance.GameDeployType != GameType.WorldFree || !GameManager.Instance.IsSimpleVersion))
        {
            InfoWindow.ShowLocalizedPopup(() => { StartButtonUnblock(); }, WinCupToUnlock, "ok");
        }
        else if (GameManager.Instance.GameDeployType == GameType.WorldFree && GameManager.Instance.IsSimpleVersion)
        {
            MainMenu.PopupWindow.ShowLocalizedPopup(
                () =>
                {
                    if (track.buy())
                    {
                        // The slot is found by the track's position in
                        // GameManager.Instance.tracks, which equals its TrackIndex because Refresh
                        // builds slots in that order.
                        TrackSlot trackSlot = _trackSlots.Find(sl => sl.TrackIndex == System.Array.IndexOf(GameManager.Instance.tracks, track));
                        trackSlot.SetUnlocked(true);
                        // DontRequireReceiver means no error is logged when no component on the
                        // slot implements OnPress or Select.
                        trackSlot.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                        trackSlot.SendMessage("Select", SendMessageOptions.DontRequireReceiver);
                    }

                    StartButtonUnblock();
                },
                () => { },
                UnlockTrackMsg);
        }
    }

    private void StartButtonUnblock()
    {
        StartCoroutine(DelayedStartButtonUnblock());
    }

    private IEnumerator DelayedStartButtonUnblock()
    {
        // The 0.1 s wait uses scaled time, so it does not finish while Time.timeScale is 0.
        yield return new WaitForSeconds(0.1f);

        // Unity's null check also catches a destroyed StartGameBtn, so nothing runs if the menu
        // was torn down during the wait.
        if (null != StartGameBtn)
        {
            // The single-race model's track is reselected whatever the current race type.
            TrackSlot selectedUnlockedTrack = _trackSlots[GameManager.Instance.singlePlayer.singleRaceModel.CurentTrackIndex];
            ScrollToSelected(selectedUnlockedTrack);
            UICamera.selectedObject = selectedUnlockedTrack.gameObject;

            UIButtonKeyBinding keyBinding = StartGameBtn.GetComponent<UIButtonKeyBinding>();
            if (null != keyBinding)
            {
                keyBinding.Unblock();
            }
        }
    }
}
