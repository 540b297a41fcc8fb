/*
 * Drives the single-player main menu scene: it shows the main button bar, swaps submenu panels
 * (single race, destruction, elimination, career, league, time trial, tutorial) in and out, and
 * layers the garage, shop, music and settings overlays on top of them. `_prevMenu` and
 * `_leagueIndex` record which panel is showing. `SwitchPrevMenu` hides or shows that panel, and
 * `TweenHierarchy` plus `ChangeInputOnHierarchy` do the visual and input work for every switch. On
 * scene load `Start` wires every button, restores the saved panel from a `MenuSurvival` object
 * left by the previous scene, and reacts to a just-finished career league. Currency shortfalls
 * open purchase flows that call themselves again until the gap is covered. Welcome and daily
 * prizes are granted through a short coroutine, and `UnsubscribeEvents` must run before any path
 * that leaves the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// MainMenu script.
/// </summary>
public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Preference keys for the one-time welcome bonus and the rating prompt, read and written
    /// through `PreferencesWrapper`.
    /// </summary>
    private const string KEY_WAS_GIVEN_ONE_TIME_BONUS = "OneTimeBonusGiven";
    private const string KEY_USER_WAS_RATING_GAME = "UserWasRatingGame";
    private const string KEY_LAST_RATING_SKIP_DATE = "LastRatingSkipTime";
    private const string KEY_LAST_RATING_SKIP_USE = "LastRatingSkipUse";
    // UIElements
    public UILabel CashAmmountLabel;
    /// <summary>
    /// Both currency labels are filled once in `Start` and then kept current by
    /// `HandleSmallPointsChanged` and `HandleBigPointsChanged`.
    /// </summary>
    public UILabel HardCashAmmountLabel;

    /// <summary>
    /// Top-bar buttons. Their `UIButtonKeys` neighbours are rewired in `Start` and
    /// `SetTopToBottomReturnButton` according to which of them stay active in the current build.
    /// </summary>
    public HUDButton QuitBtn;
    public HUDButton FacebookBtn;
    public HUDButton WeldedexGamesBtn;
    public HUDButton MoreGamesBtn;
    public HUDButton GameCenterBtn;
    public HUDButton MusicBtn;
    public HUDButton SettingsBtn;
    public HUDButton SettingsBackBtn;
    public HUDButton MusicBackBtn;
    public HUDButton FeedbackButton;
    public HUDButton AchivementsBtn;
    public UIGrid TopButtonsGrid;

    public UIGrid BottomButtonsGrid;
    public HUDButton SingleRaceBtn;
    public LockableButton DestructionRaceBtn;
    public LockableButton EliminationRaceBtn;
    public LockableButton CareerBtn;
    public LockableButton TimeTrialBtn;
    public HUDButton TutorialBtn;
    public HUDButton TutorialBackBtn;
    public HUDButton GarageBtn;
    public HUDButton GarageBackBtn;
    public HUDButton SingleRaceBackBtn;
    public HUDButton DestructionRaceBackBtn;
    public HUDButton EliminationRaceBackBtn;
    public HUDButton CareerBackBtn;
    public HUDButton TimeTrialBackBtn;
    /// <summary>
    /// Of the league arrays, only element 0 of `LeagueBackBtn` and `LeagueHierarhyRoots` is used by
    /// this class.
    /// </summary>
    public HUDButton[] LeagueBtn;
    public HUDButton[] LeagueBackBtn;
    public GameObject[] LeagueHierarhyRoots;
    /// <summary>
    /// Each root is a panel that `SwitchPrevMenu` tweens in or out and whose colliders it toggles,
    /// so only the visible panel takes clicks.
    /// </summary>
    public GameObject MainMenuRoot;
    public GameObject SingleRaceHierarchyRoot;
    public GameObject DestructionRaceHierarchyRoot;
    public GameObject EliminationRaceHierarchyRoot;
    public GameObject CareerHierarchyRoot;
    public GameObject TimeTrialHierarchyRoot;
    public GameObject ShopHierarchyRoot;
    public GameObject GarageHierarchyRoot;
    public GameObject RaceTypeWindowHierarchyRoot;
    public GameObject RankingHierarchyRoot;
    public GameObject LeagueRankingHierarchyRoot;
    public GameObject CareerRankingHierarchyRoot;
    public GameObject TutorialHierarchyRoot;

    public HUDButton ShopBtn;
    public HUDButton ShopBackBtn;
    public GameObject ShopScrollingMsg;

    public HUDButton BackToChoiceBtn;

    /// <summary>
    /// Filled in `Start` from the instantiated garage; `ShowShip` searches it by model name, so
    /// every ship the player can own needs an entry here.
    /// </summary>
    protected GameObject[] ShipModels;

    public PopupWindow PopupWindow;
    public InfoWindow InfoWindow;
    public RatingWindow RatingWindow;
    public CareerMenu CareerMenu;
    public SettingsMenu SettingMenu;
    public SingleRaceMenu SingleRaceMenu;

    // Localization strings
    public string        TutorialMessage;
    public string        QuitMessage;
    public string        LeagueFinishedMessage;
    public string        CareerFinishedMessage;
    public string        CareerFailedMessage;
    public string        InsufficientFoundsMessage;
    public string        ExchangeDiamondsMessage;
    /// <summary>
    /// Target local X positions of `RankingWindowOffset` when the ranking window slides in for the
    /// career view or the league view.
    /// </summary>
    public float         CareerRankingXOffset = -950.0f;
    public float         LeagueRankingXOffset = -550.0f;
    public GameObject    RankingWindowOffset;
    /// <summary>
    /// Localization keys passed to `PopupWindow`, `InfoWindow` and `RatingWindow`, not display
    /// text.
    /// </summary>
    public string OkText = "ok";
    public string UnlockGameMsg = "unlockGame";
    public string GameUnlockedMsg = "unlockCongratulations";
    public string welcomePrizeMsg = "welcomeYouHaveBeenRewarded";
    public string welcomePrizeChinaMsg = "welcomeYouHaveBeenRewardedChina";
    public string DailyPrizeMsg = "congratulationsYouHaveBeenRewarded";
    public string WorldLeagueFinishedMsg = "worldLeagueFinished";
    public string ForBetterResults = "forBetterResults";
    public string InsufficientFunds = "insufficientFunds";
    
    public                               CameraRotator           CameraRotator;
    protected GameObject GarageSceneHierarchy;
    /// <summary>
    /// The single ship model currently active in the garage scene; `ShowShip` deactivates it before
    /// activating the next one.
    /// </summary>
    private GameObject _currentSelectedShip;
    /// <summary>
    /// Index of the league last opened, carried across scenes through `MenuSurvival.LeagueIndex`
    /// and advanced when a league is won in the WorldPaid build.
    /// </summary>
    private int _leagueIndex = 0;
    /// <summary>
    /// The garage and shop are overlays that sit on top of the current submenu; these flags let the
    /// music and settings buttons and `OpenShop` close whichever overlay is open before showing
    /// their own.
    /// </summary>
    private bool _isGarageOpen = false;
    private bool _isShopOpen = false;
    private bool _nextRun = false;
    public GameObject GaragePrefab;
    /// <summary>
    /// Picks the welcome-prize localization key by deploy type, so China builds get their own
    /// wording.
    /// </summary>
    public string WelcomePrizeMsg
    {
        get
        {
            if (GameManager.Instance.GameDeployType == GameType.China)
            {
                return welcomePrizeChinaMsg;
            }
            else
            {
                return welcomePrizeMsg;
            }
        }
    }
    public ShopMenu ShopMenu;
    public PlaylistMenu PlaylistMenu;
    /// <summary>
    /// Opened only when the player accepts the rating prompt in `AskForRatting`.
    /// </summary>
    public string urlForRatinGame = "";
    public bool doAskForRating = false;
    public bool isChinaMenu = false;

    /// <summary>
    /// Despite its name, this holds the submenu currently on screen; it is written to
    /// `MenuSurvival.LastMenu` before a scene change and read back in `Start`.
    /// </summary>
    private MenuSurvival.SubMenuType _prevMenu = MenuSurvival.SubMenuType.None;

    public MenuSurvival.SubMenuType PrevMenu
    {
        get
        {
            return _prevMenu;
        }

        set
        {
            _prevMenu = value;
        }
    }

    public int LeagueIndex
    {
        get
        {
            return _leagueIndex;
        }

        set
        {
            _leagueIndex = value;
        }
    }

    public ComicDefinition Intro;

    /// <summary>
    /// Widget that gets focus after closing the shop; only `SetTopToBottomReturnButton` sets it,
    /// and only in WorldPaid builds.
    /// </summary>
    private GameObject _selectAfterShopBack;
    /// <summary>
    /// Remembers the focused widget when settings close, so reopening settings restores focus to it
    /// instead of the music switch.
    /// </summary>
    private GameObject settingWindowLastWidget = null;

    public GameObject padSplashPrefab;
    public GameObject dallaraSplashPrefab;
    /// <summary>
    /// Set when settings open and cleared on the first back press, so the settings back binding
    /// does nothing unless settings were actually opened.
    /// </summary>
    private bool allowSettingsBack;
    /// <summary>
    /// Key bindings enabled and disabled as a group; hovering a top-bar button disables the start
    /// bindings until unhover.
    /// </summary>
    public UIButtonKeyBinding[] allStartButtons;
    public UIButtonKeyBinding[] allBackButtons;
    /// <summary>
    /// Control scheme index captured when settings open; -1 means settings were not opened yet.
    /// Comparing against it on close detects a scheme change.
    /// </summary>
    private int prevSettingControlls = -1;

    /// <summary>
    /// Re-applies the saved sound volume whenever the menu object becomes active.
    /// </summary>
    private void OnEnable()
    {
        MusicPlayer.Instance.soundVolume(GameManager.Instance.settings.soundVolume);
    }

    /// <summary>
    /// Regaining application focus re-runs the prize check, so a player returning to the app on a
    /// later day can receive the daily prize without reloading the scene.
    /// </summary>
    private void OnApplicationFocus(bool _focus)
    {
        if (_focus)
        {
            GivePlayerPrizes();
        }
    }

    private void OnFocus()
    {
        GivePlayerPrizes();
    }

    /// <summary>
    /// Clears any temporary mute left from gameplay and reapplies the saved volume once the menu
    /// scene is loaded; the volume call is skipped if no music player exists.
    /// </summary>
    private void OnLevelWasLoaded(int index)
    {
        GameManager.Instance.settings.IsSoundTemporaryMuted = false;
        if (null != MusicPlayer.Instance)
        {
            MusicPlayer.Instance.soundVolume(GameManager.Instance.settings.soundVolume);
        }
    }

    /// <summary>
    /// The scene holds a China and a non-China menu variant; whichever one does not match the
    /// deploy type deactivates itself here, and Unity then does not run its `Start`.
    /// </summary>
    private void Awake()
    {
        if (GameManager.Instance.GameDeployType == GameType.WorldPaid && isChinaMenu)
        {
            gameObject.SetActive(false);
            return;
        }

        if (GameManager.Instance.GameDeployType == GameType.China && !isChinaMenu)
        {
            gameObject.SetActive(false);
            return;
        }
    }

    // Use this for initialization
    private void Start()
    {
        // The garage scene is instantiated per menu load; its ship models and rotatable transform
        // are handed to this menu and the camera rotator.
        GarageSceneHierarchy = (GameObject)Instantiate(GaragePrefab);
        var garage = GarageSceneHierarchy.GetComponent<Garage>();
        ShipModels = garage.ShipModels;
        CameraRotator.TransformToRotate = garage.TransformToRotate;
        // The flag is read before it is saved as true, so `_nextRun` is false only on the first
        // visit (China builds force it to true).
        _nextRun                        = PreferencesWrapper.loadBoolPropery("FIRST_TIME_IN_SINGLE_MENU");
        if (GameManager.Instance.GameDeployType == GameType.China)
        {
            _nextRun = true;
        }

        PreferencesWrapper.savePropery("FIRST_TIME_IN_SINGLE_MENU", true);
        GameManager.Instance.setSinglePlayerMode();
        _prevMenu = MenuSurvival.SubMenuType.None;
        // These handlers outlive nothing: `UnsubscribeEvents` removes them, and it runs on every
        // path that loads another scene from here.
        GameManager.Instance.LevelLoadingEvent += HandleLevelLoadingEvent;
        GameManager.Instance.dummy.player.BigPointsChanged   += HandleBigPointsChanged;
        GameManager.Instance.DemoLockManager.GameUnlocked    += HandleGameUnlocked;
        GameManager.Instance.dummy.player.selectCurrentShip();
        // Steps backwards through the ship list until the current ship has a model and is
        // unlocked. This loop relies on at least one unlocked ship with a model existing.
        while (GameManager.Instance.dummy.player.Current.getShipProfile().ship == null || !GameManager.Instance.dummy.player.Current.IsUnlocked)
        {
            GameManager.Instance.dummy.player.prevShip();
            GameManager.Instance.dummy.player.makeSelectedCurrent();
        }

        ShowShip(GameManager.Instance.dummy.player.Current.getShipProfile().ship, GameManager.Instance.dummy.player.Current.getShipProfile().MultiplayerShip);
        GameManager.Instance.settings.IsSoundTemporaryMuted     = false;
        GameManager.Instance.settings.IsVibrationTeporaryOff    = false;
        GameManager.Instance.dummy.player.SmallPointsChanged    += HandleSmallPointsChanged;
        GameManager.Instance.dummy.player.InsufficientFounds    += HandleInsufficientFounds;
        // Applies the current quality settings to the freshly instantiated garage hierarchy.
        GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(GarageSceneHierarchy);
        // Registers this as the active menu and clears the multiplayer one, so the game manager
        // routes menu calls here.
        GameManager.Instance.mainMenu      = this;
        GameManager.Instance.multiMainMenu = null;
        // In iOS free builds where ad removal was already bought, the purchase button is hidden.
        if (DeployManager.ValidateTag("iOSfree") && PreferencesWrapper.loadBoolPropery("Remove_adsbought", false))
        {
            ShopMenu.HideRemoveAdsBtn();
        }

        // Upper menu social buttons
        if (GameManager.Instance.GameDeployType == GameType.China)
        {
            // China builds show only the more-games button in the top bar; the grid is
            // repositioned to close the gaps left by hidden buttons.
            FacebookBtn.gameObject.SetActive(false);
            WeldedexGamesBtn.gameObject.SetActive(false);
            MoreGamesBtn.gameObject.SetActive(true);
            GameCenterBtn.gameObject.SetActive(false);
            TopButtonsGrid.Reposition();
        }
        else
        {
            // Opening the social page also marks the related achievement as liked before the URL
            // is opened.
            FacebookBtn.OnButtonUp += () =>
            {
                GameManager.Instance.AchievementManager.WeldedexFan.Liked = true;
                Application.OpenURL(GameManager.Instance.FacebookUrl);
            };

            // While the pointer is over a top-bar button, the start-button bindings are disabled,
            // and unhovering re-enables them.
            FacebookBtn.OnButtonHover += () =>
            { EnableAllStartButtons(false); };
            FacebookBtn.OnButtonUnHover += () =>
            { EnableAllStartButtons(true); };

            WeldedexGamesBtn.OnButtonUp += () =>
            {
                Application.OpenURL(GameManager.Instance.WeldedexGamesUrl);
            };

            WeldedexGamesBtn.OnButtonHover += () =>
            { EnableAllStartButtons(false); };
            WeldedexGamesBtn.OnButtonUnHover += () =>
            { EnableAllStartButtons(true); };

            MoreGamesBtn.OnButtonUp += () =>
            {
                // Picks the store link by platform: iPhone and macOS players get the Apple link,
                // all others the Google one.
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
                {
                    Application.OpenURL(GameManager.Instance.MoreGamesAppleUrl);
                }
                else
                {
                    Application.OpenURL(GameManager.Instance.MoreGamesGoogleUrl);
                }
            };

            AchivementsBtn.OnButtonUp += () =>
            {
                // Achievements open only in GooglePlay builds; the first press signs the player
                // in, and a later press shows the achievements list.
                if (DeployManager.ValidateTag("GooglePlay"))
                {
                    if (!PlayGameServices.isSignedIn())
                    {
                        PlayGameServices.authenticate();
                    }
                    else
                    {
                        PlayGameServices.showAchievements();
                    }
                }
            };

            // WP8 builds hide achievements, more games, game center, tutorial and the shop ticker.
            if (DeployManager.ValidateTag("WP8"))
            {
                AchivementsBtn.gameObject.SetActive(false);
                MoreGamesBtn.gameObject.SetActive(false);
                GameCenterBtn.gameObject.SetActive(false);
                TutorialBtn.gameObject.SetActive(false);
                ShopScrollingMsg.SetActive(false);
            }

            TopButtonsGrid.Reposition();
        }

        // Fix currents then facebook disabled
        if (MoreGamesBtn.gameObject.activeSelf)
        {
            // Controller navigation is rewired in this order, so later blocks overwrite earlier
            // ones. For example, `FacebookBtn.selectOnLeft` ends up on `AchivementsBtn` whenever
            // that button is active, even if `MoreGamesBtn` is active too.
            GarageBtn.GetComponent<UIButtonKeys>().selectOnRight = MoreGamesBtn.GetComponent<UIButtonKeys>();
            FacebookBtn.GetComponent<UIButtonKeys>().selectOnLeft = MoreGamesBtn.GetComponent<UIButtonKeys>();
        }

        if (GameCenterBtn.gameObject.activeSelf)
        {
            FacebookBtn.GetComponent<UIButtonKeys>().selectOnRight = GameCenterBtn.GetComponent<UIButtonKeys>();
            MusicBtn.GetComponent<UIButtonKeys>().selectOnLeft = GameCenterBtn.GetComponent<UIButtonKeys>();
        }

        if (AchivementsBtn.gameObject.activeSelf)
        {
            FacebookBtn.GetComponent<UIButtonKeys>().selectOnLeft = AchivementsBtn.GetComponent<UIButtonKeys>();
            MoreGamesBtn.GetComponent<UIButtonKeys>().selectOnRight = AchivementsBtn.GetComponent<UIButtonKeys>();
        }

        // Quitting asks for confirmation first; cancel does nothing.
        QuitBtn.OnButtonUp += () =>
        {
            PopupWindow.ShowLocalizedPopup(() =>
            {
                Application.Quit();
            }, () =>
            {
                // nothing here
            }, QuitMessage);
        };

        // Main Menu buttons
        SingleRaceBtn.OnButtonUp += () =>
        {
            // Opening a submenu only records it and blocks main-menu input here; the visible panel
            // switch comes from the button's own tween components, which is why locked buttons
            // have those tweens disabled below.
            _prevMenu = MenuSurvival.SubMenuType.SingleRace;
            ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
        };

        DestructionRaceBtn.OnButtonUp += () =>
        {
            // While the demo lock is on, the mode buttons offer the unlock purchase instead of
            // opening their submenu.
            if (GameManager.Instance.DemoLockManager.IsGameLocked)
            {
                TryToUnlockGame();
                return;
            }

            _prevMenu = MenuSurvival.SubMenuType.DestructionRace;
            ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
        };

        EliminationRaceBtn.OnButtonUp += () =>
        {
            if (GameManager.Instance.DemoLockManager.IsGameLocked)
            {
                TryToUnlockGame();
                return;
            }

            _prevMenu = MenuSurvival.SubMenuType.EliminationRace;

            ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
        };

        CareerBtn.OnButtonUp += () =>
        {
            // Forces a full garbage collection before the career view, which may go on to load the
            // intro comic scene.
            GC.Collect(2);
            if (GameManager.Instance.DemoLockManager.IsGameLocked)
            {
                TryToUnlockGame();
                return;
            }

            _prevMenu = MenuSurvival.SubMenuType.CareerRace;
            ShowRankingforCareer();
            ChangeInputOnHierarchy(MainMenuRoot, false);


            // On the first career visit with a comic configured, the menu state is saved and the
            // comic scene is loaded. The `ComicSurvival` callback reloads the menu and only then
            // marks the intro as played, so quitting mid-comic shows it again.
            if (Intro.UseComic && !PreferencesWrapper.loadBoolPropery("IntroPlayed", false))
            {
                CreateMenuSurvival();

                GameObject          comicSurvivalGo = new GameObject("_ComicSurvival");
                ComicSurvival       comicSurvival   = comicSurvivalGo.AddComponent<ComicSurvival>();
                comicSurvival.Callback = () =>
                {
                    GameManager.Instance.loadMenu();
                    PreferencesWrapper.savePropery("IntroPlayed", true);
                };
                GameManager.Instance.LoadScene(Intro.ComicScene);
            }

            ChangeBackToChoiceEnabled(false);
        };

        TimeTrialBtn.OnButtonUp += () =>
        {
            if (GameManager.Instance.DemoLockManager.IsGameLocked)
            {
                TryToUnlockGame();
                return;
            }

            _prevMenu = MenuSurvival.SubMenuType.TimeTrial;

            ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
        };

        // The garage replaces the current submenu, and it closes the shop if the shop was open.
        // Only the garage back binding is enabled, so a single back key is live.
        GarageBtn.OnButtonUp += () =>
        {
            _isGarageOpen = true;
            SwitchPrevMenu(_prevMenu, _leagueIndex, false);
            ChangeUIButtonKeyBindingEnabled(GarageBackBtn.gameObject, true);
            ChangeUIButtonKeyBindingEnabled(ShopBackBtn.gameObject, false);
            if (_isShopOpen)
            {
                _isShopOpen = false;
                TweenHierarchy(ShopHierarchyRoot, false);
                ChangeInputOnHierarchy(ShopHierarchyRoot, false);
            }

            ChangeInputOnHierarchy(GarageHierarchyRoot, true);
            // The garage previews the Selected ship, which can differ from Current until the
            // player confirms; closing paths restore the Current model.
            ShowShip
            (
                GameManager.Instance.dummy.player.Selected.getShipProfile().ship,
                GameManager.Instance.dummy.player.Selected.getShipProfile().MultiplayerShip
            );
            ChangeBackToChoiceEnabled(false);
            EnableAllBackButtons(false);
        };

        GarageBtn.OnButtonHover += () =>
        {
            EnableAllStartButtons(false);
        };

        GarageBtn.OnButtonUnHover += () =>
        {
            EnableAllStartButtons(true);
        };

        TutorialBtn.OnButtonUp += () =>
        {
            _prevMenu = MenuSurvival.SubMenuType.Tutorial;

            ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
        };

        TutorialBackBtn.OnButtonUp += () =>
        {
            // In the simple version this back button has no effect, since the single race menu is
            // the only menu shown.
            if (GameManager.Instance.IsSimpleVersion)
            {
                return;
            }
            _prevMenu = MenuSurvival.SubMenuType.None;

            ChangeInputOnHierarchy(MainMenuRoot, true);
            SetTopToBottomReturnButton(CareerBtn.gameObject);
            ChangeBackToChoiceEnabled(true);
        };

        // One race buttons
        SingleRaceBackBtn.OnButtonUp += () =>
        {
            // In the simple version, backing out of single race leaves the menu scene entirely.
            // Otherwise it returns to the main bar and clears the button's kept highlight.
            if (GameManager.Instance.IsSimpleVersion)
            {
                UnsubscribeEvents();
                GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
            }
            else
            {
                _prevMenu = MenuSurvival.SubMenuType.None;

                ChangeInputOnHierarchy(MainMenuRoot, true);
                SetTopToBottomReturnButton(CareerBtn.gameObject);
                ChangeBackToChoiceEnabled(true);
                SingleRaceBtn.GetComponent<UIButtonColorEx>().KeepState = false;
            }
        };


        DestructionRaceBackBtn.OnButtonUp += () =>
        {
            if (GameManager.Instance.IsSimpleVersion)
            {
                return;
            }
            _prevMenu = MenuSurvival.SubMenuType.None;

            ChangeInputOnHierarchy(MainMenuRoot, true);
            SetTopToBottomReturnButton(CareerBtn.gameObject);
            ChangeBackToChoiceEnabled(true);
        };

        EliminationRaceBackBtn.OnButtonUp += () =>
        {
            if (GameManager.Instance.IsSimpleVersion)
            {
                return;
            }
            _prevMenu = MenuSurvival.SubMenuType.None;

            ChangeInputOnHierarchy(MainMenuRoot, true);
            SetTopToBottomReturnButton(CareerBtn.gameObject);
            ChangeBackToChoiceEnabled(true);
        };

        CareerBackBtn.OnButtonUp += () =>
        {
            if (GameManager.Instance.IsSimpleVersion)
            {
                return;
            }
            _prevMenu = MenuSurvival.SubMenuType.None;

            ChangeInputOnHierarchy(MainMenuRoot, true);
            SetTopToBottomReturnButton(CareerBtn.gameObject);
            ChangeBackToChoiceEnabled(true);
        };

        TimeTrialBackBtn.OnButtonUp += () =>
        {
            if (GameManager.Instance.IsSimpleVersion)
            {
                return;
            }
            _prevMenu = MenuSurvival.SubMenuType.None;

            ChangeInputOnHierarchy(MainMenuRoot, true);
            SetTopToBottomReturnButton(CareerBtn.gameObject);
            ChangeBackToChoiceEnabled(true);
        };

        // Closing the garage brings back the recorded submenu. If the player browsed to a
        // different ship without making it current, the current ship's model is shown again.
        GarageBackBtn.OnButtonUp += () =>
        {
            _isGarageOpen = false;

            SwitchPrevMenu(_prevMenu, _leagueIndex, true);
            if (GameManager.Instance.dummy.player.SelectedIndex != GameManager.Instance.dummy.player.CurrentIndex)
            {
                ShowShip
                (
                    GameManager.Instance.dummy.player.Current.getShipProfile().ship,
                    GameManager.Instance.dummy.player.Current.getShipProfile().MultiplayerShip
                );
            }

            EnableAllBackButtons(true);
        };

        // Outside WP8 the shop opens as an overlay with only its own back binding live. WP8 builds
        // skip the shop and start the full-game unlock purchase directly.
        ShopBtn.OnButtonUp += () =>
        {
            if (!DeployManager.ValidateTag("WP8"))
            {
                SwitchPrevMenu(_prevMenu, _leagueIndex, false);

                ChangeUIButtonKeyBindingEnabled(ShopBackBtn.gameObject, true);
                ChangeUIButtonKeyBindingEnabled(GarageBackBtn.gameObject, false);
                OpenShop();
                ChangeInputOnHierarchy(ShopHierarchyRoot, true);
                ChangeBackToChoiceEnabled(false);

                EnableAllBackButtons(false);
            }
            else
            {
                Debug.Log("WP8 - full game unlocking");
                GameManager.Instance.MicropaymentsManager.MenuShop.buyItem("unlock_full");
            }
        };

        // Closing the shop restores the recorded submenu and moves focus to
        // `_selectAfterShopBack`, which stays null unless `SetTopToBottomReturnButton` has run in
        // a WorldPaid build.
        ShopBackBtn.OnButtonUp += () =>
        {
            _isShopOpen = false;

            SwitchPrevMenu(_prevMenu, _leagueIndex, true);
            TweenHierarchy(ShopHierarchyRoot, false);
            ChangeInputOnHierarchy(ShopHierarchyRoot, false);
            UICamera.selectedObject = _selectAfterShopBack;
            EnableAllBackButtons(true);
        };

        // Right bottom buttons
        MusicBtn.OnButtonUp += () =>
        {
            // The music panel hides the current submenu, and also the ranking window for league
            // and career, then closes any open shop or garage overlay (restoring the current ship
            // if needed).
            SwitchPrevMenu(_prevMenu, _leagueIndex, false);
            if (!_isShopOpen && !_isGarageOpen)
            {
                if (_prevMenu == MenuSurvival.SubMenuType.League || _prevMenu == MenuSurvival.SubMenuType.CareerRace)
                {
                    SwitchPrevMenu(_prevMenu, _leagueIndex, false);
                    TweenHierarchy(RankingHierarchyRoot, false);
                }
            }

            if (_isShopOpen)
            {
                _isShopOpen = false;
                TweenHierarchy(ShopHierarchyRoot, false);
                ChangeInputOnHierarchy(ShopHierarchyRoot, false);
            }
            if (_isGarageOpen)
            {
                _isGarageOpen = false;
                TweenHierarchy(GarageHierarchyRoot, false);
                ChangeInputOnHierarchy(GarageHierarchyRoot, false);
                if (GameManager.Instance.dummy.player.SelectedIndex != GameManager.Instance.dummy.player.CurrentIndex)
                {
                    ShowShip
                    (
                        GameManager.Instance.dummy.player.Current.getShipProfile().ship,
                        GameManager.Instance.dummy.player.Current.getShipProfile().MultiplayerShip
                    );
                }
            }

            // Moves focus to the selected playlist entry once the music panel is up.
            PlaylistMenu.FocusOnSelected();
            ChangeBackToChoiceEnabled(false);
            EnableAllBackButtons(false);

        };

        MusicBtn.OnButtonHover += () =>
        {
            EnableAllStartButtons(false);
        };

        MusicBtn.OnButtonUnHover += () =>
        {
            EnableAllStartButtons(true);
        };

        // Opening settings arms the settings back button, hides the current submenu, ranking
        // window and overlays the same way as the music button, and disables navigation on the
        // settings button itself while the window is open.
        SettingsBtn.OnButtonUp += () =>
        {
            allowSettingsBack = true;
            SwitchPrevMenu(_prevMenu, _leagueIndex, false);
            if (!_isShopOpen && !_isGarageOpen)
            {
                if (_prevMenu == MenuSurvival.SubMenuType.League || _prevMenu == MenuSurvival.SubMenuType.CareerRace)
                {
                    TweenHierarchy(RankingHierarchyRoot, false);
                }
            }

            if (_isShopOpen)
            {
                _isShopOpen = false;
                TweenHierarchy(ShopHierarchyRoot, false);
                ChangeInputOnHierarchy(ShopHierarchyRoot, false);
            }
            if (_isGarageOpen)
            {
                _isGarageOpen = false;
                TweenHierarchy(GarageHierarchyRoot, false);
                ChangeInputOnHierarchy(GarageHierarchyRoot, false);
                if (GameManager.Instance.dummy.player.SelectedIndex != GameManager.Instance.dummy.player.CurrentIndex)
                {
                    ShowShip
                    (
                        GameManager.Instance.dummy.player.Current.getShipProfile().ship,
                        GameManager.Instance.dummy.player.Current.getShipProfile().MultiplayerShip
                    );
                }
            }

            ChangeBackToChoiceEnabled(false);
            EnableAllBackButtons(false);
            var settButton = SettingsBtn.GetComponent<UIButtonKeys>();
            if (settButton != null)
            {
                settButton.enabled = false;
            }

            // Focus goes to the music switch on the first open, and to the widget focused when
            // settings were last closed on later opens.
            if (SettingMenu != null && SettingMenu.MusicSwitch != null)
            {
                if (settingWindowLastWidget == null)
                {
                    UICamera.selectedObject = SettingMenu.MusicSwitch.gameObject;
                }
                else
                {
                    UICamera.selectedObject = settingWindowLastWidget;
                }
            }

            // Saved so closing settings can tell whether the control scheme changed.
            prevSettingControlls = GameManager.Instance.settings.CurrentControl;
        };

        SettingsBtn.OnButtonHover += () =>
        {
            EnableAllStartButtons(false);
        };

        SettingsBtn.OnButtonUnHover += () =>
        {
            EnableAllStartButtons(true);
        };

        // Sandbar menu buttons
        SettingsBackBtn.OnButtonUp += () =>
        {
            // Ignores back presses unless settings were opened, then disarms itself so repeated
            // presses act once.
            if (!allowSettingsBack)
            {
                return;
            }
            allowSettingsBack = false;
            SwitchPrevMenu(_prevMenu, _leagueIndex, true);
            EnableAllBackButtons(true);
            var settButton = SettingsBtn.GetComponent<UIButtonKeys>();
            if (settButton != null)
            {
                settButton.enabled = true;
            }

            // Stores the settings focus for the next open and hands focus back to the settings
            // button.
            settingWindowLastWidget = UICamera.selectedObject;
            UICamera.selectedObject = SettingsBtn.gameObject;

            // If the control scheme changed while settings were open and the new scheme is the pad
            // or the `DallaraAndroidControl` scheme, the matching splash prefab is instantiated.
            if (padSplashPrefab != null &&
                GameManager.Instance.settings.CurrentControl != prevSettingControlls)
            {
                if (GameManager.Instance.settings.CurrentControlScheme is PadControllerControl)
                {
                    Instantiate(padSplashPrefab);
                }
            }

            if (dallaraSplashPrefab != null &&
                GameManager.Instance.settings.CurrentControl != prevSettingControlls)
            {
                if (GameManager.Instance.settings.CurrentControlScheme is DallaraAndroidControl)
                {
                    Instantiate(dallaraSplashPrefab);
                }
            }
        };

        MusicBackBtn.OnButtonUp += () =>
        {
            SwitchPrevMenu(_prevMenu, _leagueIndex, true);
            EnableAllBackButtons(true);
        };

        // Backing out of a league returns to the career view with its back button and career
        // ranking layout.
        LeagueBackBtn[0].OnButtonUp += () =>
        {
            _prevMenu = MenuSurvival.SubMenuType.CareerRace;

            ChangeInputOnHierarchy(CareerHierarchyRoot, true);
            CareerBackBtn.gameObject.SetActive(true);
            ShowRankingforCareer();
        };


        // Control buttons
        BackToChoiceBtn.OnButtonUp += () =>
        {
            // Leaves this menu by reloading the main menu scene; skipped in the simple version.
            if (GameManager.Instance.IsSimpleVersion)
            {
                return;
            }
            UnsubscribeEvents();
            ChangeInputOnHierarchy(MainMenuRoot, true);
            GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
        };

        // Small points use the `N0` format, with group separators and no decimals (5000 shows as
        // 5,000 in an English culture); China builds use the default format.
        HardCashAmmountLabel.text = GameManager.Instance.dummy.player.BigPoints.ToString();
        CashAmmountLabel.text     = GameManager.Instance.dummy.player.SmallPoints.ToString(GameManager.Instance.GameDeployType == GameType.China ? string.Empty : "N0");

        // Disabling the tween components stops clicks on locked mode buttons from sliding their
        // panels in, leaving only the unlock popup from the handlers above.
        if (GameManager.Instance.DemoLockManager.IsGameLocked)
        {
            UIButtonTween[] btns = CareerBtn.GetComponents<UIButtonTween>();
            foreach (UIButtonTween btn in btns)
            {
                btn.enabled = false;
            }

            btns = TimeTrialBtn.GetComponents<UIButtonTween>();
            foreach (UIButtonTween btn in btns)
            {
                btn.enabled = false;
            }

            btns = DestructionRaceBtn.GetComponents<UIButtonTween>();
            foreach (UIButtonTween btn in btns)
            {
                btn.enabled = false;
            }

            btns = EliminationRaceBtn.GetComponents<UIButtonTween>();
            foreach (UIButtonTween btn in btns)
            {
                btn.enabled = false;
            }
        }

        CareerBtn.Lock(GameManager.Instance.DemoLockManager.IsGameLocked);
        EliminationRaceBtn.Lock(GameManager.Instance.DemoLockManager.IsGameLocked);
        DestructionRaceBtn.Lock(GameManager.Instance.DemoLockManager.IsGameLocked);
        TimeTrialBtn.Lock(GameManager.Instance.DemoLockManager.IsGameLocked);

        // Must run after the buttons exist, because the popup handler reads their key bindings
        // each time a popup shows.
        PreparePopups();


        // A `MenuSurvival` left over from the previous scene carries the submenu and league index
        // to restore. It is destroyed at the end, so the restore happens once.
        var menuSurv = (MenuSurvival)FindObjectOfType(typeof(MenuSurvival));
        if (menuSurv != null) // we are coming back from a level / and we restore the correct menu configuration
        {
            _prevMenu    = menuSurv.LastMenu;
            _leagueIndex = menuSurv.LeagueIndex;

            // A league just won in its versus race: with cups still unfinished the player is told
            // the league is done, and with none left the career is done.
            if (GameManager.Instance.singlePlayer.career.CurrentCup != null &&
                _prevMenu == MenuSurvival.SubMenuType.League &&
                GameManager.Instance.singlePlayer.career.CurrentCup.versus.IsPlayerWinner)
            {
                if (GameManager.Instance.singlePlayer.career.Cups.Count(cup => !cup.WasFinished) > 0)
                {
                    // WorldPaid offers to go straight to the next league. Confirm increments
                    // `_leagueIndex` and starts that league, cancel shows the career view, and
                    // both then ask for a rating.
                    if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
                    {
                        PopupWindow.ShowLocalizedPopup(() =>
                        {
                            _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                            _leagueIndex++;
                            SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                            // Hiding None hides the main bar, then showing the career panel brings
                            // up the career view.
                            SwitchPrevMenu(_prevMenu, _leagueIndex, true);
                            CareerMenu.StartLeague(_leagueIndex);
                            AskForRatting();
                        }, () =>
                        {
                            _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                            SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                            SwitchPrevMenu(_prevMenu, _leagueIndex, true);
                            AskForRatting();
                        }, WorldLeagueFinishedMsg);
                    }
                    else
                    {
                        InfoWindow.ShowLocalizedPopup(() =>
                        {
                            _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                            SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                            SwitchPrevMenu(_prevMenu, _leagueIndex, true);
                        }, LeagueFinishedMessage, OkText);
                    }
                }
                else
                {
                    // Set before the popup so a scene change while the popup is open saves the
                    // career view, not the league.
                    _prevMenu = MenuSurvival.SubMenuType.CareerRace;

                    InfoWindow.ShowLocalizedPopup(() =>
                    {
                        _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                        SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                        SwitchPrevMenu(_prevMenu, _leagueIndex, true);
                    }, CareerFinishedMessage, OkText);
                }
            }
            else if
            (GameManager.Instance.singlePlayer.career.CurrentCup != null &&
             _prevMenu == MenuSurvival.SubMenuType.League &&
             GameManager.Instance.singlePlayer.career.CurrentCup.league.isLeagueEnded() &&
             !GameManager.Instance.singlePlayer.career.CurrentCup.league.isPlayerReadyForVersus())
            {
                // League ended without qualifying for the versus race. Confirming counts a failure
                // on the current cup, and when `WasFailedRepeatedly` reports true an extra hint
                // popup is shown before returning to career.
                _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                InfoWindow.ShowLocalizedPopup(() =>
                {
                    GameManager.Instance.singlePlayer.career.CurrentCup.TimesLeagueWasFailed++;

                    if (GameManager.Instance.singlePlayer.career.CurrentCup.WasFailedRepeatedly())
                    {
                        InfoWindow.ShowLocalizedPopup(() =>
                        {
                            _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                            SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                            SwitchPrevMenu(_prevMenu, _leagueIndex, true);
                        }, ForBetterResults, OkText);
                    }
                    else
                    {
                        _prevMenu = MenuSurvival.SubMenuType.CareerRace;
                        SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                        SwitchPrevMenu(_prevMenu, _leagueIndex, true);
                    }
                }, CareerFailedMessage, OkText);
            }
            else
            {
                // Any other return restores the saved submenu over a hidden main bar. For the
                // shop, the shop is reopened but the record falls back to None, so closing it
                // returns to the main bar.
                SwitchPrevMenu(MenuSurvival.SubMenuType.None, _leagueIndex, false);
                SwitchPrevMenu(_prevMenu, _leagueIndex, true);
                if (_prevMenu == MenuSurvival.SubMenuType.Shop)
                {
                    _prevMenu = MenuSurvival.SubMenuType.None;
                }
            }

            Destroy(menuSurv.gameObject);
        }

        // The simple version starts directly in the single race menu, with the main bar
        // deactivated and its input and back-to-choice binding off.
        if (GameManager.Instance.IsSimpleVersion)
        {
            SingleRaceMenu.CurrentRaceType = global::SingleRaceMenu.SingleRaceType.SingleRace;
            _prevMenu = MenuSurvival.SubMenuType.SingleRace;
            TweenHierarchy(SingleRaceHierarchyRoot, true, 1);
            MainMenuRoot.gameObject.SetActive(false);
            ChangeInputOnHierarchy(MainMenuRoot, false);
            ChangeBackToChoiceEnabled(false);
        }


        // Selecting a mode button scrolls the bottom grid so the selected button is in view.
        CareerBtn.SelectionChanged += HandleSelectionChanged;
        SingleRaceBtn.SelectionChanged += HandleSelectionChanged;
        DestructionRaceBtn.SelectionChanged += HandleSelectionChanged;
        EliminationRaceBtn.SelectionChanged += HandleSelectionChanged;
        TimeTrialBtn.SelectionChanged += HandleSelectionChanged;
        TutorialBtn.SelectionChanged += HandleSelectionChanged;

        // Points the top bar's down navigation at the career button and, in WorldPaid builds, sets
        // the shop-back focus target.
        SetTopToBottomReturnButton(CareerBtn.gameObject);

        // Runs the prize check on scene start; it is also re-run on focus changes.
        GivePlayerPrizes();
    }

    /// <summary>
    /// Toggles every key binding on the back-to-choice button, so the key can leave the scene only
    /// while the main bar is showing.
    /// </summary>
    private void ChangeBackToChoiceEnabled(bool isEnabled)
    {
        foreach (var buttonKeys in BackToChoiceBtn.GetComponents<UIButtonKeyBinding>())
        {
            buttonKeys.enabled = isEnabled;
        }
    }

    /// <summary>
    /// Waits one second, then re-enables the back-to-choice bindings.
    /// </summary>
    private IEnumerable ActiveteKeyBindingAfterWhile()
    {
        yield return new WaitForSeconds(1);
        ChangeBackToChoiceEnabled(true);
    }

    /// <summary>
    /// Both popup windows share one handler and one list. When a popup shows, the handler records
    /// which back, shop and garage bindings are enabled and disables them; when it hides, it
    /// re-enables exactly those bindings.
    /// </summary>
    private void PreparePopups()
    {
        var ListOfActiveBtns = new List<UIButtonKeyBinding>();
        Action<bool> popUpHandler = (bool isShowing) =>
        {
            if (isShowing)
            {
                // The list is rebuilt on each show, so bindings disabled by other code before the
                // popup stay disabled afterwards.
                ListOfActiveBtns.Clear();
                ListOfActiveBtns.AddRange(CareerBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(DestructionRaceBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(EliminationRaceBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(GarageBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(LeagueBackBtn[0].GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(ShopBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(SingleRaceBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(TimeTrialBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(TutorialBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(BackToChoiceBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(ShopBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(GarageHierarchyRoot.GetComponentsInChildren<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
            }

            foreach (var activeBtn in ListOfActiveBtns)
            {
                activeBtn.enabled = !isShowing;
            }
        };

        PopupWindow.PopupShowChanged += popUpHandler;
        InfoWindow.PopupShowChanged += popUpHandler;
    }

    /// <summary>
    /// Only a newly selected button triggers the scroll; deselection is ignored.
    /// </summary>
    private void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        if (isSelected) // if selection changed
        {
            RuntimeUtils.ScrollToObject(BottomButtonsGrid.gameObject, sender);
        }
    }

    /// <summary>
    /// Switches all key bindings on one object, used to make only the garage or only the shop back
    /// key live.
    /// </summary>
    private void ChangeUIButtonKeyBindingEnabled(GameObject go, bool isEnabled)
    {
        foreach (UIButtonKeyBinding btn in go.GetComponents<UIButtonKeyBinding>())
        {
            btn.enabled = isEnabled;
        }
    }

    /// <summary>
    /// Accepting a Game Center invitation leaves a `MultiplayerMenuSurvival` pointing at the Game
    /// Center menu, flags the game to start automatically as invited, and reloads the main menu
    /// scene; declining does nothing.
    /// </summary>
    private void HandleGameCenterInvitation()
    {
        Action okAction = () =>
        {
            var menuSurvivalGo = new GameObject("_multiplayerMenuSurvival", new Type[] { typeof(MultiplayerMenuSurvival) });
            MultiplayerMenuSurvival ms = menuSurvivalGo.GetComponent<MultiplayerMenuSurvival>();
            ms.LastMenu                                    = MultiplayerMenuSurvival.SubMenuType.GameCenter;
            GameManager.Instance.multiplayer.GameCenter.AutostartGame = true;
            GameManager.Instance.multiplayer.GameCenter.WasInvited    = true;

            UnsubscribeEvents();
            ChangeInputOnHierarchy(MainMenuRoot, true);
            GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
        };
        Action cancelAction = () =>
        {
        };

        PopupWindow.ShowLocalizedPopup(okAction, cancelAction, "acceptInvitation");
    }

    /// <summary>
    /// Same flow for a Google Play invitation; the invitation string is not used, and the flags are
    /// set on the same `GameCenter` object.
    /// </summary>
    private void HandleGooglePlayInvitation(string obj)
    {
        Action okAction = () =>
        {
            var menuSurvivalGo = new GameObject("_multiplayerMenuSurvival", new Type[] { typeof(MultiplayerMenuSurvival) });
            MultiplayerMenuSurvival ms = menuSurvivalGo.GetComponent<MultiplayerMenuSurvival>();
            ms.LastMenu                                    = MultiplayerMenuSurvival.SubMenuType.GooglePlay;
            GameManager.Instance.multiplayer.GameCenter.AutostartGame = true;
            GameManager.Instance.multiplayer.GameCenter.WasInvited    = true;

            UnsubscribeEvents();
            ChangeInputOnHierarchy(MainMenuRoot, true);
            GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
        };
        Action cancelAction = () =>
        {
        };

        PopupWindow.ShowLocalizedPopup(okAction, cancelAction, "acceptInvitation");
    }

    /// <summary>
    /// When the demo lock is lifted, confirming the popup unlocks the mode buttons, saves the menu
    /// state and reloads the menu, so the scene is rebuilt in its unlocked state.
    /// </summary>
    private void HandleGameUnlocked(object sender, EventArgs e)
    {
        InfoWindow.ShowLocalizedPopup(() =>
        {
            CareerBtn.Lock(false);
            TimeTrialBtn.Lock(false);
            DestructionRaceBtn.Lock(false);
            EliminationRaceBtn.Lock(false);

            UIButtonTween[] btns = CareerBtn.GetComponents<UIButtonTween>();
            foreach (UIButtonTween btn in btns)
            {
                btn.enabled = false;
            }

            btns = TimeTrialBtn.GetComponents<UIButtonTween>();
            foreach (UIButtonTween btn in btns)
            {
                btn.enabled = false;
            }

            btns = DestructionRaceBtn.GetComponents<UIButtonTween>();
            foreach (UIButtonTween btn in btns)
            {
                btn.enabled = false;
            }

            btns = EliminationRaceBtn.GetComponents<UIButtonTween>();
            foreach (UIButtonTween btn in btns)
            {
                btn.enabled = false;
            }

            CreateMenuSurvival();
            GameManager.Instance.loadMenu();
        }, GameUnlockedMsg, OkText);
    }

    /// <summary>
    /// Opens the shop over the current submenu and refreshes its contents. An open garage is
    /// closed, with the current ship's model restored if the player had browsed to another one.
    /// </summary>
    public void OpenShop()
    {
        _isShopOpen = true;
        SwitchPrevMenu(_prevMenu, _leagueIndex, false);
        TweenHierarchy(ShopHierarchyRoot, true);
        ChangeInputOnHierarchy(ShopHierarchyRoot, true);
        ShopMenu.Refresh();
        if (_isGarageOpen)
        {
            _isGarageOpen = false;
            TweenHierarchy(GarageHierarchyRoot, false);
            if (GameManager.Instance.dummy.player.SelectedIndex != GameManager.Instance.dummy.player.CurrentIndex)
            {
                ShowShip
                (
                    GameManager.Instance.dummy.player.Current.getShipProfile().ship,
                    GameManager.Instance.dummy.player.Current.getShipProfile().MultiplayerShip
                );
            }
        }
    }

    /// <summary>
    /// Reacts to a purchase that lacks funds. Builds without micropayments only show a notice, with
    /// all start and back bindings disabled until it is dismissed; other builds buy currency packs
    /// and call this handler again with whatever is still missing.
    /// </summary>
    private void HandleInsufficientFounds(object sender, InsuficientFoundsEventArgs e)
    {
        if (DeployManager.ValidateTag("NoMicropayments"))
        {
            EnableAllStartButtons(false);
            EnableAllBackButtons(false);
            InfoWindow.ShowLocalizedPopup(() =>
            {
                EnableAllStartButtons(true);
                EnableAllBackButtons(true);
            }, InsufficientFunds, OkText);
        }
        else
        {
            if (GameManager.Instance.GameDeployType == GameType.China)
            {
                // China builds with a soft-currency shortfall first ask to exchange diamonds for
                // coins.
                if (e.MissingSoftFounds > 0)
                {
                    PopupWindow.ShowLocalizedPopup(() =>
                    {
                        int                 startSmallPoints = GameManager.Instance.dummy.player.SmallPoints;
                        var                 tripletPackId    = GameManager.Instance.shop.ExchangeDiamondsToCoins(e.MissingSoftFounds, e.MissingHardFounds);
                        // The shortfall left after the exchange is measured from the actual change
                        // in small points. For example, if 300 are missing and the exchange adds
                        // 200, `requiredSoft` is 100.
                        int                 requiredSoft     = e.MissingSoftFounds - (GameManager.Instance.dummy.player.SmallPoints - startSmallPoints);
                        if (requiredSoft > 0)
                        {
                            ShopWrapper.BuyHandler handler = null;
                            MoneyItem              moneyPack = null;
                            // If the exchange returned no pack id, a second exchange call is made
                            // for just the remaining amount to get a pack to buy.
                            if (tripletPackId.Length == 0)
                            {
                                tripletPackId = GameManager.Instance.shop.ExchangeDiamondsToCoins(requiredSoft, e.MissingHardFounds);
                            }
                            moneyPack = GameManager.Instance.shop.moneys.FirstOrDefault(i => i.getID().Equals(tripletPackId));
                            // The handler removes itself on the first event for its pack. On
                            // success it retries with only the remaining soft amount and zero
                            // hard, so a failed purchase ends the chain.
                            handler   = (id, success) =>
                            {
                                if (id == tripletPackId)
                                {
                                    GameManager.Instance.shop.OnBuyEvent -= handler;
                                    if (success)
                                    {
                                        HandleInsufficientFounds(sender, new InsuficientFoundsEventArgs(requiredSoft, 0));
                                    }
                                }
                            };
                            GameManager.Instance.shop.OnBuyEvent += handler;
                            GameManager.Instance.shop.buyItem(tripletPackId);
                        }
                    }, () =>
                    {
                        // nothing here
                    }, ExchangeDiamondsMessage
                    );
                }
                else
                {
                    // China builds short only on hard currency buy the optimal pack directly.
                    var moneyPackId = GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds);
                    var moneyPack   = GameManager.Instance.shop.moneys.FirstOrDefault(i => i.getID().Equals(moneyPackId));
                    // A follow-up retry is registered only when the pack covers less hard currency
                    // than is missing; otherwise the purchase alone should close the gap.
                    if (moneyPack != null && moneyPack.hardMoney < e.MissingHardFounds)
                    {
                        ShopWrapper.BuyHandler handler = null;
                        handler = (id, success) =>
                        {
                            if (id == moneyPackId)
                            {
                                GameManager.Instance.shop.OnBuyEvent -= handler;
                                if (success)
                                {
                                    HandleInsufficientFounds(sender, new InsuficientFoundsEventArgs(e.MissingSoftFounds - moneyPack.softMoney, e.MissingHardFounds - moneyPack.hardMoney));
                                }
                            }
                        };
                        GameManager.Instance.shop.OnBuyEvent += handler;
                    }

                    GameManager.Instance.shop.buyItem(moneyPackId);
                }
            }
            else
            {
                // Other builds buy the optimal pack and, when it holds less soft currency than is
                // missing, retry with the remainder after a successful purchase.
                var moneyPackId = GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds);
                var moneyPack   = GameManager.Instance.shop.moneys.FirstOrDefault(i => i.getID().Equals(moneyPackId));
                if (moneyPack != null && moneyPack.softMoney < e.MissingSoftFounds)
                {
                    ShopWrapper.BuyHandler handler = null;
                    handler = (id, success) =>
                    {
                        if (id == moneyPackId)
                        {
                            GameManager.Instance.shop.OnBuyEvent -= handler;
                            if (success)
                            {
                                // For example, 1000 soft missing and a pack of 600 soft leads to a
                                // retry with 400 soft missing (hard reduced by the pack's hard
                                // amount likewise).
                                HandleInsufficientFounds(sender, new InsuficientFoundsEventArgs(e.MissingSoftFounds - moneyPack.softMoney, e.MissingHardFounds - moneyPack.hardMoney));
                            }
                        }
                    };
                    GameManager.Instance.shop.OnBuyEvent += handler;
                }

                GameManager.Instance.shop.buyItem(moneyPackId);
            }
        }
    }

    /// <summary>
    /// Central panel switch. Callers hide the recorded submenu with `show` false, then show the new
    /// one with `show` true; the two calls are always paired the same way.
    /// </summary>
    private void SwitchPrevMenu(MenuSurvival.SubMenuType prevMenu, int leagueIndex, bool show)
    {
        switch (prevMenu)
        {
            // None stands for the main button bar; showing it also resets the top bar's down
            // navigation and the back-to-choice binding follows its visibility.
            case MenuSurvival.SubMenuType.None:
                TweenHierarchy(MainMenuRoot, show);
                ChangeInputOnHierarchy(MainMenuRoot, show);
                if (show)
                {
                    SetTopToBottomReturnButton(CareerBtn.gameObject);
                }
                ChangeBackToChoiceEnabled(show);

                break;
            case MenuSurvival.SubMenuType.SingleRace:
                TweenHierarchy(SingleRaceHierarchyRoot, show);
                ChangeInputOnHierarchy(SingleRaceHierarchyRoot, show);
                SingleRaceBackBtn.gameObject.SetActive(show);
                break;
            case MenuSurvival.SubMenuType.TimeTrial:
                TweenHierarchy(TimeTrialHierarchyRoot, show);
                ChangeInputOnHierarchy(TimeTrialHierarchyRoot, show);
                TimeTrialBackBtn.gameObject.SetActive(show);
                break;
            // Career and league both tween the shared ranking window along with their panel, then
            // lay it out for their view when shown.
            case MenuSurvival.SubMenuType.CareerRace:
                TweenHierarchy(CareerHierarchyRoot, show);
                ChangeInputOnHierarchy(CareerHierarchyRoot, show);
                TweenHierarchy(RankingHierarchyRoot, show);
                CareerBackBtn.gameObject.SetActive(show);
                if (show)
                {
                    ShowRankingforCareer();
                }
                break;
            case MenuSurvival.SubMenuType.League:
                TweenHierarchy(LeagueHierarhyRoots[0], show);
                ChangeInputOnHierarchy(LeagueHierarhyRoots[0], show);
                TweenHierarchy(RankingHierarchyRoot, show);
                if (show)
                {
                    ShowRankingForLeague();
                }
                // The race type window is toggled by activation only, not tweened.
                RaceTypeWindowHierarchyRoot.SetActive(show);
                break;

            case MenuSurvival.SubMenuType.Tutorial:
                TweenHierarchy(TutorialHierarchyRoot, show);
                ChangeInputOnHierarchy(TutorialHierarchyRoot, show);
                TutorialBackBtn.gameObject.SetActive(show);
                // Showing or hiding the tutorial both move focus to its first tutorial button.
                UICamera.selectedObject = TutorialHierarchyRoot.GetComponent<TutorialMenu>().TutorialButtons[0].gameObject;
                break;
            // The shop case has no panel of its own here; it reopens the shop overlay and reuses
            // the single race back button.
            case MenuSurvival.SubMenuType.Shop:
                if (show)
                {
                    OpenShop();
                }
                SingleRaceBackBtn.gameObject.SetActive(show);
                break;
            case MenuSurvival.SubMenuType.DestructionRace:
                TweenHierarchy(DestructionRaceHierarchyRoot, show);
                ChangeInputOnHierarchy(DestructionRaceHierarchyRoot, show);
                DestructionRaceBackBtn.gameObject.SetActive(show);
                break;
            case MenuSurvival.SubMenuType.EliminationRace:
                TweenHierarchy(EliminationRaceHierarchyRoot, show);
                EliminationRaceBackBtn.gameObject.SetActive(show);
                ChangeInputOnHierarchy(EliminationRaceHierarchyRoot, show);
                break;
        }

        // Showing any non-shop panel while the shop is open slides the shop out and clears its
        // flag.
        if (prevMenu != MenuSurvival.SubMenuType.Shop && show && _isShopOpen)
        {
            _isShopOpen = false;
            TweenHierarchy(ShopHierarchyRoot, false);
        }
    }

    /// <summary>
    /// The China format choice matches the one used when the label is first set in `Start`.
    /// </summary>
    private void HandleSmallPointsChanged(object sender, EventArgs e)
    {
        CashAmmountLabel.text = GameManager.Instance.dummy.player.SmallPoints.ToString(GameManager.Instance.GameDeployType == GameType.China ? string.Empty : "N0");
    }

    private void HandleBigPointsChanged(object sender, EventArgs e)
    {
        HardCashAmmountLabel.text = GameManager.Instance.dummy.player.BigPoints.ToString(GameManager.Instance.GameDeployType == GameType.China ? string.Empty : "N0");
    }

    /// <summary>
    /// Detaches every handler `Start` attached to the game manager and player objects. These
    /// objects outlive this scene, so leaving them attached would call into a destroyed menu.
    /// </summary>
    private void UnsubscribeEvents()
    {
        GameManager.Instance.LevelLoadingEvent                 -= HandleLevelLoadingEvent;
        GameManager.Instance.dummy.player.BigPointsChanged     -= HandleBigPointsChanged;
        GameManager.Instance.dummy.player.SmallPointsChanged   -= HandleSmallPointsChanged;
        GameManager.Instance.dummy.player.InsufficientFounds   -= HandleInsufficientFounds;
        GameManager.Instance.DemoLockManager.GameUnlocked      -= HandleGameUnlocked;
    }

    /// <summary>
    /// Before a level loads, handlers are detached and the current submenu and league are saved so
    /// the menu can restore them on return.
    /// </summary>
    private void HandleLevelLoadingEvent(object sender, EventArgs e)
    {
        UnsubscribeEvents();
        CreateMenuSurvival();
    }

    /// <summary>
    /// Lays out the ranking window for the career view: tween group 5 is played backwards, the
    /// globe panel is shown at full scale, and the cup panel is collapsed to zero width before the
    /// window slides to `CareerRankingXOffset`.
    /// </summary>
    public void ShowRankingforCareer()
    {
        TweenHierarchy(RankingWindowOffset, false, 5);
        Transform globeTransformSlide = HandyUtilities.FindChildRecursively(RankingWindowOffset.transform, "tween_globe");
        Transform trophyTransformSlide = HandyUtilities.FindChildRecursively(RankingWindowOffset.transform, "tween_cup");
        Debug.Log(string.Format("globe {0}, cup {1}  ", globeTransformSlide, trophyTransformSlide));
        globeTransformSlide.localScale = new Vector3(1, 1, 1);
        trophyTransformSlide.localScale = new Vector3(0, 1, 1);
        trophyTransformSlide.gameObject.SetActive(true);
        globeTransformSlide.gameObject.SetActive(true);
        // Slides only along X in 0.1 seconds, keeping the current Y and Z.
        TweenPosition.Begin(RankingWindowOffset, 0.1f, new Vector3(CareerRankingXOffset, RankingWindowOffset.transform.localPosition.y, RankingWindowOffset.transform.localPosition.z));
    }

    /// <summary>
    /// League layout plays tween group 5 forwards, shows both panels, and simulates a click on the
    /// globe's ranking button to maximize the leaderboard before sliding to `LeagueRankingXOffset`.
    /// </summary>
    public void ShowRankingForLeague()
    {
        TweenHierarchy(RankingWindowOffset, true, 5);
        Transform globeTransformSlide = HandyUtilities.FindChildRecursively(RankingWindowOffset.transform, "tween_globe");
        Transform trophyTransformSlide = HandyUtilities.FindChildRecursively(RankingWindowOffset.transform, "tween_cup");
        Transform maximizeButton = HandyUtilities.FindChildRecursively(globeTransformSlide, "globe_ranking_button");
        Debug.Log(string.Format("globe {0}, cup {1}  ", globeTransformSlide, trophyTransformSlide));
        globeTransformSlide.gameObject.SetActive(true);
        trophyTransformSlide.gameObject.SetActive(true);
        maximizeButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); // maximize leaderboard
        TweenPosition.Begin(RankingWindowOffset, 0.1f, new Vector3(LeagueRankingXOffset, RankingWindowOffset.transform.localPosition.y, RankingWindowOffset.transform.localPosition.z));
    }

    /// <summary>
    /// Activates the target and plays every tweener in its hierarchy whose group matches, forwards
    /// to show and backwards to hide. The object stays active after a backward play unless the
    /// tweeners themselves deactivate it.
    /// </summary>
    private void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0)
    {
        // A null target falls back to this menu's own object.
        GameObject go      = tweenTarget == null ? gameObject : tweenTarget;
        UITweener[] tweens = go.GetComponentsInChildren<UITweener>();
        NGUITools.SetActive(go, true);
        if (tweens.Length != 0)
        {
            bool activated = false;
            for (int i = 0, imax = tweens.Length; i < imax; ++i)
            {
                UITweener tw = tweens[i];

                // Only tweeners in the requested group play. Panels use group 0, and the ranking
                // window's layout uses group 5, so the two sets of tweens stay independent.
                if (tw.tweenGroup == tweenGroup)
                {
                    if (!activated && !NGUITools.GetActive(go))
                    {
                        activated = true;
                        NGUITools.SetActive(go, true);
                    }

                    tw.Play(forward);
                }
            }
        }
    }

    private void CreateMenuSurvival()
    {
        // One survival a scene change: the intro comic's path saves the state before the load and
        // the load saves it again, so the second reuses the first (a leftover would be restored,
        // stale, after the next race).
        var      existing = (MenuSurvival)FindObjectOfType(typeof(MenuSurvival));
        var      survivalGo = existing != null ? existing.gameObject : new GameObject("_menuSurvival", new Type[] { typeof(MenuSurvival) });

        // Stores the submenu and league for `Start` to restore after the scene reloads.
        MenuSurvival survival = survivalGo.GetComponent<MenuSurvival>();
        survival.LeagueIndex = _leagueIndex;
        survival.LastMenu    = _prevMenu;
        // The simple version always returns to single race, whatever was showing.
        if (GameManager.Instance.IsSimpleVersion)
        {
            survival.LastMenu = MenuSurvival.SubMenuType.SingleRace;
        }
    }

    /// <summary>
    /// Activates the garage model for a ship by matching either its single-player or multiplayer
    /// model name, case-insensitively. Null models match by an empty name.
    /// </summary>
    public void ShowShip(GameObject singleShip, GameObject multiShip)
    {
        string   shipName       = singleShip != null ? singleShip.name : string.Empty;
        string multuplayerShipName = multiShip != null ? multiShip.name : string.Empty;
        if (_currentSelectedShip != null)
        {
            _currentSelectedShip.SetActive(false);
        }

        // With the Chinese models enabled, the `_CHN` suffix is appended to both names if a
        // suffixed model exists for either one; otherwise the plain names are used.
        if (GameManager.Instance.ChineseShipsModel)
        {
            foreach (GameObject ship in ShipModels)
            {
                if (ship.name.Equals(shipName + "_CHN", StringComparison.InvariantCultureIgnoreCase) ||
                    ship.name.Equals(multuplayerShipName + "_CHN", StringComparison.InvariantCultureIgnoreCase))
                {
                    shipName += "_CHN";
                    multuplayerShipName += "_CHN";
                    break;
                }
            }
        }

        // `First` throws when no model matches either name, so each ship passed here needs a model
        // in `ShipModels`.
        GameObject ship2show = ShipModels.First(s => s.name.Equals(shipName, StringComparison.InvariantCultureIgnoreCase) ||
                                                s.name.Equals(multuplayerShipName, StringComparison.InvariantCultureIgnoreCase));

        _currentSelectedShip = ship2show;

        _currentSelectedShip.SetActive(true);
    }

    public void TryToUnlockGame()
    {
        // Confirming buys the shop's unlock item. The popup text key depends on whether the shop
        // is a `TelecomMenuShop`.
        PopupWindow.ShowLocalizedPopup(() =>
        {
            GameManager.Instance.shop.buyItem(GameManager.Instance.shop.unlockGame.getID());
        }, () =>
        {
            // nothing here
        },
        GameManager.Instance.shop is TelecomMenuShop ? "unlockGame2" : UnlockGameMsg
        );
    }

    /// <summary>
    /// Offers the tutorial after the welcome bonus; WP8 builds skip the offer.
    /// </summary>
    private void SugestTutorial()
    {
        if (DeployManager.ValidateTag("WP8"))
        {
            return;
        }

        if (GameManager.Instance.GameDeployType == GameType.China)
        {
            PopupWindow.ShowLocalizedPopup(() =>
            {
                var btns = FindObjectsOfType<HUDButton>();
                foreach (HUDButton b in btns)
                {
                    // China builds open the tutorial by finding the tutorial HUD button by its
                    // object name and sending it a click.
                    if ("08help/tut_button".Equals(b.name))
                    {
                        b.SendMessage("OnClick");
                        break;
                    }
                }
            }, () =>
            {
                // nothing here
            }, TutorialMessage);
        }
        else
        {
            PopupWindow.ShowLocalizedPopup(() =>
            {
                // Android builds load the first tutorial level directly, with the second tutorial
                // set to load after it. Other builds switch to the tutorial submenu. Declining
                // focuses the career button.
                if (DeployManager.ValidateTag("Android"))
                {
                    _prevMenu = MenuSurvival.SubMenuType.Tutorial;
                    GameManager.Instance.singlePlayer.tutorialModel.autoLoadSecondTutoral = true;
                    GameManager.Instance.SwitchTutorial(GameManager.Instance.TutorialManagers[0].TutorialName);
                    GameManager.Instance.singlePlayer.tutorialModel.loadLevel();
                }
                else
                {
                    SwitchPrevMenu(_prevMenu, 0, false);
                    _prevMenu = MenuSurvival.SubMenuType.Tutorial;
                    SwitchPrevMenu(_prevMenu, 0, true);
                    UICamera.selectedObject = TutorialHierarchyRoot.GetComponent<TutorialMenu>().TutorialButtons[0].gameObject;
                }
            }, () => { UICamera.selectedObject = CareerBtn.gameObject; }, TutorialMessage);
        }
    }

    /// <summary>
    /// Tells whether the last recorded play date is recent enough to withhold the daily prize; a
    /// stored value shorter than two characters counts as never played.
    /// </summary>
    private bool WasLoggedToday()
    {
        DateTime today     = DateTime.Today;
        string   lastLogIn = PreferencesWrapper.loadStringPropery("LAST_PLAYED_SINGLEPLAYER_DATE");

        if (lastLogIn.Length < 2)
        {
            return false;
        }
        var  lastPlayed   = DateTime.Parse(lastLogIn);
        // Elapsed whole days are compared against the threshold. With threshold 1, a last play
        // yesterday gives 1 < 1, false, so the prize is given. With the China threshold 2,
        // yesterday gives 1 < 2, true, and the prize waits until two days have passed.
        int  dayThreshold = GameManager.Instance.GameDeployType == GameType.China ? 2 : 1;
        bool wasLogged    = today.Subtract(lastPlayed).Days < dayThreshold;

        return wasLogged;
    }

    /// <summary>
    /// The 500 points are added immediately, before the popup is dismissed; the popup only reports
    /// them and then focuses the career button.
    /// </summary>
    private void DailyPrize()
    {
        GameManager.Instance.dummy.player.SmallPoints += 500;
        InfoWindow.ShowLocalizedPopup(() =>
       {
           UICamera.selectedObject = CareerBtn.gameObject;
       }, DailyPrizeMsg, OkText, new object[] { 0, 500.ToString(GameManager.Instance.GameDeployType == GameType.China ? string.Empty : "N0"), "s", "s" });
    }

    /// <summary>
    /// Shows the rating prompt unless the build has no micropayments, is a `NokiaX` build, or the
    /// rated flag is set. Rating or refusing sets the flag, and postponing records today's date.
    /// </summary>
    private void AskForRatting()
    {
        if (!DeployManager.ValidateTag("NoMicropayments") && !DeployManager.ValidateTag("NokiaX") &&
            !PreferencesWrapper.loadBoolPropery("KEY_USER_WAS_RATING_GAME", false))
        {
            RatingWindow.ShowPopup(() =>
            {
                PreferencesWrapper.savePropery("KEY_USER_WAS_RATING_GAME", true);
                Application.OpenURL(urlForRatinGame);
            }, () =>
            {
                PreferencesWrapper.savePropery("KEY_USER_WAS_RATING_GAME", true);
            }, () =>
            {
                PreferencesWrapper.savePropery(KEY_LAST_RATING_SKIP_DATE, DateTime.Today.ToShortDateString());
            }, "If you enjoy playing Flashout2, would you taking a moment to rate it? Thanks for your support!");
        }
    }

    /// <summary>
    /// Both toggles act on the inspector-assigned arrays; an empty array makes them no-ops.
    /// </summary>
    public void EnableAllStartButtons(bool isEnabled)
    {
        for (int i = 0; i < allStartButtons.Length; ++i)
        {
            allStartButtons[i].enabled = isEnabled;
        }
    }

    public void EnableAllBackButtons(bool isEnabled)
    {
        for (int i = 0; i < allBackButtons.Length; ++i)
        {
            allBackButtons[i].enabled = isEnabled;
        }
    }

    /// <summary>
    /// Stores today as a short date string; `WasLoggedToday` parses it back.
    /// </summary>
    private void MarkTodayPlayed()
    {
        DateTime today = DateTime.Today;
        PreferencesWrapper.savePropery("LAST_PLAYED_SINGLEPLAYER_DATE", today.ToShortDateString());
    }

    /// <summary>
    /// Defers the prize check by 0.15 seconds through a coroutine, so callers in `Start` and the
    /// focus callbacks do not show popups synchronously.
    /// </summary>
    private void GivePlayerPrizes()
    {
        StartCoroutine(GivePrizesCoroutine(0.15f));
    }

    private IEnumerator GivePrizesCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The first run grants the welcome bonus; later runs can get at most one daily prize per
        // day window.
        var wasGivenOneTimeBonus = PreferencesWrapper.loadBoolPropery(KEY_WAS_GIVEN_ONE_TIME_BONUS);
        if (!wasGivenOneTimeBonus)
        {
            // Welcome bonus: 5000 small points, or 4000 small plus 90 big in China builds.
            var smallBonus = 5000;
            var bigBonus = 0;

            if (GameManager.Instance.GameDeployType == GameType.China)
            {
                smallBonus = 4000;
                bigBonus = 90;
            }

            // The bonus is credited only when the popup is confirmed, and then the tutorial is
            // offered; the format arguments give the big and small amounts with their currency
            // kinds.
            InfoWindow.ShowLocalizedPopup(() =>
            {
                GameManager.Instance.dummy.player.SmallPoints += smallBonus;
                GameManager.Instance.dummy.player.BigPoints += bigBonus;
                SugestTutorial();
            }, WelcomePrizeMsg, OkText, new object[] { bigBonus.ToString(GameManager.Instance.GameDeployType == GameType.China ? string.Empty : "N0"), smallBonus.ToString(GameManager.Instance.GameDeployType == GameType.China ? string.Empty : "N0"), "h", "s" });
            // The flags are saved right away, before confirmation, so a focus change cannot show
            // the welcome bonus twice. The same step also resets the rating state and counts today
            // as played, so no daily prize follows on the first day.
            MarkTodayPlayed();
            PreferencesWrapper.savePropery(KEY_LAST_RATING_SKIP_DATE, DateTime.Today.ToShortDateString());
            PreferencesWrapper.savePropery("KEY_USER_WAS_RATING_GAME", false);
            PreferencesWrapper.savePropery(KEY_WAS_GIVEN_ONE_TIME_BONUS, true);
        }
        else if (!WasLoggedToday())
        {
            // Marking the day right after the prize keeps repeated focus events from granting it
            // again.
            DailyPrize();
            MarkTodayPlayed();
        }
    }

    /// <summary>
    /// Enables or disables every collider under the object, inactive ones included. NGUI hits
    /// widgets through colliders, so this blocks or restores clicks on a whole panel.
    /// </summary>
    private void ChangeInputOnHierarchy(GameObject go, bool enable)
    {
        var colliders = go.GetComponentsInChildren<Collider>(true);
        foreach (var col in colliders)
        {
            col.enabled = enable;
        }
    }

    /// <summary>
    /// In WorldPaid builds, points every top-bar button's down navigation at the given button;
    /// other builds leave navigation unchanged. Missing buttons or key components are skipped.
    /// </summary>
    public void SetTopToBottomReturnButton(GameObject go)
    {
        if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
        {
            var selectedButton = go.GetComponent<UIButtonKeys>();
            if (null != FacebookBtn && null != FacebookBtn.GetComponent<UIButtonKeys>())
            {
                FacebookBtn.GetComponent<UIButtonKeys>().selectOnDown = selectedButton;
            }

            if (null != WeldedexGamesBtn && null != WeldedexGamesBtn.GetComponent<UIButtonKeys>())
            {
                WeldedexGamesBtn.GetComponent<UIButtonKeys>().selectOnDown = selectedButton;
            }

            if (null != MoreGamesBtn && null != MoreGamesBtn.GetComponent<UIButtonKeys>())
            {
                MoreGamesBtn.GetComponent<UIButtonKeys>().selectOnDown = selectedButton;
            }

            if (null != GameCenterBtn && null != GameCenterBtn.GetComponent<UIButtonKeys>())
            {
                GameCenterBtn.GetComponent<UIButtonKeys>().selectOnDown = selectedButton;
            }

            if (null != MusicBtn && null != MusicBtn.GetComponent<UIButtonKeys>())
            {
                MusicBtn.GetComponent<UIButtonKeys>().selectOnDown = selectedButton;
            }

            if (null != SettingsBtn && null != SettingsBtn.GetComponent<UIButtonKeys>())
            {
                SettingsBtn.GetComponent<UIButtonKeys>().selectOnDown = selectedButton;
            }

            if (null != FeedbackButton && null != FeedbackButton.GetComponent<UIButtonKeys>())
            {
                FeedbackButton.GetComponent<UIButtonKeys>().selectOnDown = selectedButton;
            }

            if (null != GarageBtn && null != GarageBtn.GetComponent<UIButtonKeys>())
            {
                GarageBtn.GetComponent<UIButtonKeys>().selectOnDown = selectedButton;
            }

            // The same button becomes the focus target after closing the shop.
            _selectAfterShopBack = go;
        }
    }

    /// <summary>
    /// Finds every descendant named `Back_button` and invokes its `HUDButton` button-up handler
    /// directly, as if each had been pressed.
    /// </summary>
    private void PressAllActiveBackButtons()
    {
        var backButtons = HandyUtilities.FindChildsRecursively(transform, "Back_button");
        foreach (var backBtnTransform in backButtons)
        {
            var btn = backBtnTransform.GetComponent<HUDButton>();
            if (null != btn)
            {
                btn.OnButtonUp();
            }
        }
    }
    /// <summary>
    /// Waits for the given yield instruction, then runs `TweenHierarchy` with the same arguments.
    /// </summary>
    private IEnumerator TweenHierarchyCoroutine(YieldInstruction yieldInstruction, GameObject tweenTarget, bool forward, int tweenGroup = 0)
    {
        yield return yieldInstruction;
        TweenHierarchy(tweenTarget, forward, tweenGroup);
    }
}
