/*
 * Lays out the current cup's league as a row of track slots followed by one versus slot, and
 * starts the next race from StartBtn. Refresh rebuilds every slot from scratch. It runs once in
 * Start and again whenever the menu is enabled through OnEnableAction. Only the cup's current
 * track component is drawn unlocked, active and selected. Selecting a slot springs the grid's
 * parent panel so that slot comes to the panel's origin horizontally. Navigation links every slot
 * up to the settings button, and the settings button down to the current slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeagueMenu : RefreshAfterActivate
{
    public MainMenu MainMenu;
    public HUDButton StartBtn;
    public UIGrid RaceSlotsGrid;
    public List<TrackSlot> TrackSlots = new List<TrackSlot>();
    public GameObject TrackSlotPrefab;
    public UILabel LeagueNameLabel;

    public HUDButton BackBtn;

    private void Start()
    {
        StartBtn.OnButtonUp += () =>
        {
            Debug.Log ("Is Star(t) clicked");
            Debug.Log (StackTraceUtility.ExtractStackTrace());
            // A race can start while the league is unfinished, or when the player is ready for
            // versus and has not yet won it. For example, an ended league with the versus already
            // won makes the button do nothing.
            if(!GameManager.Instance.singlePlayer.career.CurrentCup.league.isLeagueEnded() || 
               (GameManager.Instance.singlePlayer.career.CurrentCup.league.isPlayerReadyForVersus() 
                && !GameManager.Instance.singlePlayer.career.CurrentCup.versus.IsPlayerWinner))
            {
                // A comic cutscene comes first. The created ComicSurvival's callback loads the
                // race level after the comic scene is loaded.
                if(GameManager.Instance.singlePlayer.career.CurrentCup.NextIsComic)
                {
                    GameObject comicObject = new GameObject("_ComicSurvival");
                    ComicSurvival comic = comicObject.AddComponent<ComicSurvival>();
                    comic.Callback = delegate {
                        GameManager.Instance.singlePlayer.career.loadLevel();
                    };

                    GameManager.Instance.LoadScene(GameManager.Instance.singlePlayer.career.CurrentCup.ComicSceneName);
                }
                else
                {
                    // Only WP8-tagged builds check the demo lock. While locked, only cup index 0
                    // with CurrentTrackIndex 0 or 1 can be played. For example, track index 2
                    // instead offers buying "world1".
                    if(DeployManager.ValidateTag("WP8"))
                    {
                        
                        if(GameManager.Instance.DemoLockManager.IsWP8GameLocked)
                        {
                            CupModel cup1 = GameManager.Instance.singlePlayer.career.CurrentCup;
                            if(cup1.GetCupIndex() == 0 && cup1.league.CurrentTrackIndex <= 1)
                              {
                                GameManager.Instance.singlePlayer.career.loadLevel();
                              }
                            else
                            {
                                this.MainMenu.PopupWindow.ShowPopup(()=>{
                                    Debug.Log("WP8 - full game unlocking");
                                    GameManager.Instance.MicropaymentsManager.MenuShop.buyItem("world1");
                                },()=>{},"Game locked. Do you want unlock it?");
                            }
                        }
                        else
                        {
                            GameManager.Instance.singlePlayer.career.loadLevel();
                        }
                    }
                    else
                        GameManager.Instance.singlePlayer.career.loadLevel();
                }
            }
        };

        // Assigning OnEnableAction makes each re-enable rebuild the slots, and the direct call
        // covers the first showing.
        OnEnableAction = Refresh;
        Refresh();
    }

    public void Refresh()
    {
        // Records League as the submenu to come back to.
        MainMenu.PrevMenu = MenuSurvival.SubMenuType.League;

        // DestroyImmediate removes the old slots at once, so the Reposition at the end lays out
        // only the new children.
        foreach (TrackSlot element in TrackSlots)
        {
            DestroyImmediate(element.gameObject);
        }
        TrackSlots.Clear();

        var cup = GameManager.Instance.singlePlayer.career.CurrentCup;
        // With no current cup, the grid is left empty and nothing is selected.
        if (cup != null)
        {
            LeagueNameLabel.SetLocalizedText(cup.cupName);

            GameObject firstUnlockedButton = null;

            foreach (KeyValuePair<int, ATrackComponent> track in cup.league.TrackComponents)
            {
                var slotObj = NGUITools.AddChild(RaceSlotsGrid.gameObject, TrackSlotPrefab);
                // Keys are zero-padded to two digits; for example, key 3 names the slot "03".
                slotObj.name = track.Key.ToString("D2");

                // Each slot is shrunk to 60% of the scale it was created with.
                slotObj.transform.localScale *= 0.6f;

                TrackSlot element = slotObj.GetComponent<TrackSlot>();
                element.SetTrackSprite(GameManager.Instance.tracks[track.Value.trackIndex].TrackSpriteName);
                element.SetTrackName(GameManager.Instance.tracks[track.Value.trackIndex].TrackDisplayedName);
                element.SetStarLevel(track.Value.RaceStars);

                if (cup.CurrentTrackComponent == track.Value)
                {
                    element.SetUnlocked(true);
                }
                else
                {
                    // Locked slots pass a second flag that is true only for the track keyed 0.
                    element.SetUnlocked(false, track.Key == 0);
                }

                element.SetActive(cup.CurrentTrackComponent == track.Value);
                if (cup.CurrentTrackComponent == track.Value)
                {
                    firstUnlockedButton = slotObj;
                }

                TrackSlots.Add(element);
                var button = slotObj.GetComponent<HUDButton>();
                // Selecting any slot scrolls the panel to it through HandleSelectionChanged.
                button.SelectionChanged += HandleSelectionChanged;
                var buttonKeys =  slotObj.AddComponent<UIButtonKeys>();
                                buttonKeys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
            }

            var versusObj = NGUITools.AddChild(RaceSlotsGrid.gameObject, TrackSlotPrefab);
            // The versus slot is named after the track count; for example, five tracks give "05".
            versusObj.name = cup.league.TrackComponents.Count.ToString("D2");

            versusObj.transform.localScale *= 0.6f;

            TrackSlot versusElement = versusObj.GetComponent<TrackSlot>();
            versusElement.SetTrackSprite(GameManager.Instance.tracks[cup.versus.trackIndex].TrackSpriteName);
            versusElement.SetTrackName(GameManager.Instance.tracks[cup.versus.trackIndex].TrackDisplayedName);
            versusElement.SetStarLevel(cup.versus.RaceStars);

            // The versus slot is unlocked only when it is the current component. Its scroll waits
            // 0.2 s, so it reads the slot position after RaceSlotsGrid.Reposition below has placed
            // it.
            if (cup.CurrentTrackComponent == cup.versus)
            {
                Debug.Log(string.Format("Slot {0} is unlocked", versusElement.name));

                versusElement.SetUnlocked(true);
                StartCoroutine(DelayedScroll(versusElement.gameObject, 0.2f));
            }
            else
            {
                Debug.Log(string.Format("Slot {0} is double locked", versusElement.name));

                // A locked versus slot passes false for both flags, unlike the first league track.
                versusElement.SetUnlocked(false, false);
            }
            versusElement.SetActive(cup.CurrentTrackComponent == cup.versus);

                var versusButtonKeys = versusObj.AddComponent<UIButtonKeys>();
                versusButtonKeys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();

            if (cup.CurrentTrackComponent == cup.versus)
            {
                firstUnlockedButton = versusObj;
            }

            TrackSlots.Add(versusElement);

            RaceSlotsGrid.Reposition();

            // Gives controller focus to the current slot, whether it is a league track or the
            // versus slot.
            UICamera.selectedObject = firstUnlockedButton;
            var settingsButtonKeys = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
            // The settings button's down link is set only when it has UIButtonKeys. Otherwise,
            // WorldPaid builds log a message.
            if(null != settingsButtonKeys)
              settingsButtonKeys.selectOnDown=firstUnlockedButton.GetComponent<UIButtonKeys>();
            else if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
              Debug.Log(string.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "MainMenu.SettingsBtn","nie dotyczy"));
        }
    }

    private void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        Debug.Log("Handle selection changed for " + sender.name + " with parameter " + isSelected);
        ScrollToSelected(sender);
    }

    /// <summary>
    /// The slot's world position is converted into the grid parent's local space, and the parent
    /// springs to the negated x with strength 13. Its own y and z are kept. For example, a slot 250
    /// units right of the parent's origin gives a target x of -250.
    /// </summary>
    private void ScrollToSelected(GameObject slot)
    {
        Vector3 slotWPos = slot.transform.position;
        Vector3 slotLPos = RaceSlotsGrid.transform.parent.InverseTransformPoint(slotWPos);
        SpringPanel.Begin(RaceSlotsGrid.transform.parent.gameObject, new Vector3(-slotLPos.x, RaceSlotsGrid.transform.parent.localPosition.y, RaceSlotsGrid.transform.parent.localPosition.z), 13f);
    }

    private System.Collections.IEnumerator DelayedScroll(GameObject slot, float time)
    {
        yield return new WaitForSeconds(time);

        // A Refresh during the wait can destroy the slot, and the destroyed object then compares
        // equal to null, so the scroll is skipped.
        if (null != slot)
        {
            ScrollToSelected(slot);
        }
    }
}
