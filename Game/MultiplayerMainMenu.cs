/*
 * Runs the multiplayer main menu scene. Start instantiates the garage preview, wires the buttons'
 * press and hover callbacks, subscribes to player, server and unlock events, restores the sub-menu
 * that was open before the last scene load and hands out welcome or daily coin prizes. The open
 * sub-menu is tracked in _prevMenu. SwitchPrevMenu tweens the matching hierarchy in or out, and
 * ChangeInputOnHierarchy toggles its colliders. Key bindings on the start and back buttons are
 * switched on and off so that only the visible panel reacts to keys. UnsubscribeEvents must run
 * before the scene is left, and on level loading the current sub-menu is stored in a
 * MultiplayerMenuSurvival object that the next Start reads and destroys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MultiplayerMainMenu : MonoBehaviour
{
	/// <summary>
	/// Preference key read by DailyPrize. While the stored flag reads false, collecting the daily
	/// prize is followed by the tutorial suggestion popup.
	/// </summary>
	private const string KEY_WAS_GIVEN_ONE_TIME_BONUS = "OneTimeBonusGiven";

	// labels
	public UILabel	     CashAmmountLabel;
	/// <summary>
	/// Along with CashAmmountLabel, shows BigPoints here and SmallPoints there. The value uses the
	/// "N0" format (group separators, no decimals, so 12345 becomes "12,345" in an English
	/// culture), except in ExpCN builds, which pass an empty format and show "12345". The text is
	/// written in Start and rewritten by HandleBigPointsChanged and HandleSmallPointsChanged.
	/// </summary>
	public UILabel       HardCashAmmountLabel;
	/// <summary>
	/// Filled once in Start with the normalized server username, or with "Player" when that comes
	/// back null or empty.
	/// </summary>
	public UILabel       UsernameLabel;

	//Main Buttons
	public HUDButton QuitBtn;

	/// <summary>
	/// Hidden in ExpCN and China builds. Elsewhere it opens the Facebook URL and sets the
	/// WeldedexFan achievement's Liked flag. It also serves as a key-navigation neighbour that
	/// Start and SetTopToBottomReturnButton relink.
	/// </summary>
	public HUDButton FacebookBtn;

	/// <summary>
	/// Hidden in ExpCN and China builds. Elsewhere it opens a URL held by GameManager, and hovering
	/// it suspends the start-button key bindings, as with the other top buttons.
	/// </summary>
	public HUDButton WeldedexGamesBtn;

	/// <summary>
	/// Opens one of two store URLs depending on whether the player runs on iPhone or OSX. It is
	/// hidden in ExpCN, China and WP8 builds, and while active it becomes a key-navigation
	/// neighbour of GarageBtn and FacebookBtn.
	/// </summary>
	public HUDButton MoreGamesBtn;

    /// <summary>
    /// Hidden in ExpCN, China and WP8 builds. While active, Start links it as FacebookBtn's right
    /// neighbour and MusicBtn's left neighbour.
    /// </summary>
    public HUDButton GameCenterBtn;

	// menu item layout
	public UIGrid TopButtonsGrid;

	/// <summary>
	/// HandleSelectionChanged scrolls this grid so the selected game-mode button is brought into
	/// view. TopButtonsGrid is repositioned after top buttons are hidden, so the remaining ones
	/// close the gaps.
	/// </summary>
	public UIGrid BottomButtonsGrid;
    
	/// <summary>
	/// Opens the garage: it hides the current sub-menu, enables garage input and shows the selected
	/// ship profile's model.
	/// </summary>
	public HUDButton GarageBtn;

	/// <summary>
	/// Leaves the garage and shows the previous sub-menu again. If a different ship was selected
	/// but not made current, it swaps the preview back to the current ship.
	/// </summary>
	public HUDButton GarageBackBtn;

	/// <summary>
	/// Wired only in ExpCN and China builds, where pressing it shows an info popup with the
	/// "feedbackMsg" key.
	/// </summary>
	public HUDButton FeedbackButton;

	public HUDButton ChinaRankingBtn;

	/// <summary>
	/// Opens the achievements overlay only when the GooglePlay deploy tag is set. It is hidden
	/// under the WP8 tag.
	/// </summary>
	public HUDButton AchivementsBtn;

	// Main menu hierarchy
	public GameObject MainMenuRoot;

	/// <summary>
	/// Like MainMenuRoot, each of these roots is tweened in or out and has its colliders toggled by
	/// SwitchPrevMenu, one root per SubMenuType case.
	/// </summary>
	public GameObject GhostHierarchyRoot;

	public GameObject MultiplayerHierarchyRoot;

    public GameObject GameCenterMatchHierarchyRoot;

    public GameObject GooglePlayMatchHierarchyRoot;
	// garage hierarchy

	public GameObject GarageHierarchyRoot;

	// shop hierarchy
	public GameObject ShopHierarchyRoot;

	/// <summary>
	/// Shown for SubMenuType.Bet. PreparePopups also suspends the enabled key bindings anywhere
	/// under this root while a popup is up.
	/// </summary>
	public GameObject BetHierarchyRoot;

	/// <summary>
	/// Shown for SubMenuType.ChinaBet, which the SpeedMatchMenuBtn buttons select.
	/// </summary>
	public GameObject SpeedMatchMenuHierarchyRoot;

	/// <summary>
	/// Shown for SubMenuType.ChinaKill, which the KillMatchMenuBtn buttons select.
	/// </summary>
	public GameObject KillMatchMenuHierarchyRoot;

	/// <summary>
	/// Shown for SubMenuType.Destrucion, after MultiplayerRaceMenu has been refreshed.
	/// </summary>
	public GameObject MulitDestructionMenuHierarchyRoot;

	/// <summary>
	/// Shown for SubMenuType.Tutorial, either from TutorialBtn or from the SugestTutorial popup.
	/// </summary>
	public GameObject TutorialMenuHierarchyRoot;
	// go To multiplayer

    public HUDButton GameCenterMatchModeBtn;

    /// <summary>
    /// Mode buttons and their back buttons work in pairs. A mode button stores its SubMenuType in
    /// _prevMenu and turns off MainMenuRoot colliders and the main back-key binding. Its back
    /// button resets _prevMenu to None and turns them on again. These callbacks change only state
    /// and input; they do not tween any panel.
    /// </summary>
    public HUDButton GameCenterMatchModeBackBtn;

    public HUDButton GooglePlayMatchModeBtn;

    public HUDButton GooglePlayMatchModeBackBtn;

	public HUDButton ShopBtn;

	public HUDButton ShopBackBtn;

	/// <summary>
	/// Hidden under the WP8 tag together with the achievement, store and Game Center entries.
	/// </summary>
	public GameObject ShopScrollingMsg;

	public HUDButton GhostModeBtn;

	public HUDButton GhostModeBackBtn;

	public HUDButton BetModeBtn;

	public HUDButton BetModeBackBtn;

	public HUDButton MultiplayerModeBtn;

	public HUDButton MultiplayerModeBackBtn;

	public HUDButton MultDestructModeBtn;

	public HUDButton MultDestructModeBackBtn;

	/// <summary>
	/// Goes back to the multiplayer login scene with auto-login blocked. It is hidden under WP8,
	/// and its enabled key bindings are suspended while a popup is shown.
	/// </summary>
	public HUDButton BackToChoiceBtn;

	/// <summary>
	/// Calls BackToSelect. ChangeBackToChoiceEnabled toggles this button's key bindings, so the
	/// back key acts here only while the top-level menu is visible.
	/// </summary>
	public HUDButton MainMenuBackBtn;

	/// <summary>
	/// Closes whatever sub-menu, shop or garage is open, then focuses the playlist entry in
	/// PlaylistMenu.
	/// </summary>
	public HUDButton MusicBtn;

	/// <summary>
	/// Opens settings after closing the shop or garage. It moves key focus into the settings window
	/// and records the control scheme, which SettingsBackBtn compares against later.
	/// </summary>
	public HUDButton SettingsBtn;

	public HUDButton SettingsBackBtn;

	public HUDButton MusicBackBtn;

	public HUDButton TutorialBtn;

	public HUDButton TutorialBackBtn;


	/// <summary>
	/// Every button in this array gets the same handler, which selects SubMenuType.ChinaBet. An
	/// empty array adds no handlers.
	/// </summary>
	public HUDButton[]  SpeedMatchMenuBtn;

	public HUDButton    SpeedMatchMenuBackBtn;

	/// <summary>
	/// Every button in this array selects SubMenuType.ChinaKill in the same way.
	/// </summary>
	public HUDButton[]  KillMatchMenuBtn;

	public HUDButton    KillMatchMenuBackBtn;

	// ship models for preview

	protected GameObject[]   ShipModels;
	/// <summary>
	/// PopupWindow is called with a confirm and a cancel callback, InfoWindow with a single
	/// callback and a button text. PreparePopups listens to both of them to suspend key bindings
	/// while either one is showing. ShipModels, filled in Start, holds the garage's preview models.
	/// </summary>
	public                PopupWindow PopupWindow;
	public                InfoWindow  InfoWindow;
	public SettingsMenu      SettingMenu;
	public GhostRaceMenu     GhostRaceMenu;
	public MultiplayerRaceMenu MultiplayerRaceMenu;
    public GameCenterMatchMenu GameCenterMatchMenu;
    public GooglePlayMatchMenu GooglePlayMatchMenu;
	public SpeedMatchMenu    SpeedMatchModeMenu;
	public KillMatchMenu     KillMatchModeMenu;
	public MultiDestructionMenu     MultiDestructModeMenu;
	/// <summary>
	/// SpeedMatchRank and KillMatchRank are null-checked before init in Start.
	/// TryAddRaceResultToDB_China then fills them and messages them to show new results.
	/// </summary>
	public SpeedMatchRanking SpeedMatchRank;
	public KillMatchRanking  KillMatchRank;

	/// <summary>
	/// These strings are passed to ShowLocalizedPopup as the message or button argument, not shown
	/// directly.
	/// </summary>
	public string DisconnectedMessage = "disconnected";
	public string OkText              = "ok";
	public string QuitMessage;
	public string UnlockGameMsg        = "unlockGame";
	public string GameUnlockedMsg      = "unlockCongratulations";
	public string welcomePrizeMsg      = "welcomeYouHaveBeenRewarded";
	public string welcomePrizeChinaMsg = "welcomeYouHaveBeenRewardedChina";
	public string InsufficientFunds    = "insufficientFunds";
	public string DailyPrizeMsg        = "congratulationsYouHaveBeenRewarded";

	/// <summary>
	/// Start points its TransformToRotate at the instantiated garage's transform, so rotating the
	/// camera turns the ship preview.
	/// </summary>
	public CameraRotator CameraRotator;
	/// <summary>
	/// Instantiated once in Start. Its Garage component supplies ShipModels and the transform to
	/// rotate, and the quality manager is applied to the whole instance.
	/// </summary>
	public GameObject    GaragePrefab;

	/// <summary>
	/// Refreshed every time OpenShop runs. Start hides its remove-ads button for iOSfree builds
	/// once that purchase is stored.
	/// </summary>
	public ShopMenu ShopMenu;
	public PlaylistMenu PlaylistMenu;

	// china hack vars
	public       bool      isChinaMenu;
	/// <summary>
	/// Picks welcomePrizeChinaMsg for ExpCN deployments and welcomePrizeMsg for every other deploy
	/// type. GivePlayerPrizes reads it when the first-run popup appears.
	/// </summary>
	public string WelcomePrizeMsg
	{
		get
		{
			if (GameManager.Instance.GameDeployType == GameType.ExpCN)
			{
				return welcomePrizeChinaMsg;
			}

			return welcomePrizeMsg;
		}
	}
	/// <summary>
	/// Message for the popup SugestTutorial shows after a daily prize is collected.
	/// </summary>
	public string TutorialMessage;
	/// <summary>
	/// Scene instance of GaragePrefab. It is kept so the quality settings can be applied to it.
	/// </summary>
	protected GameObject GarageSceneHierarchy;
	/// <summary>
	/// The single ship model ShowShip has activated. It is deactivated before the next one is
	/// shown, so only one preview is visible at a time.
	/// </summary>
	private   GameObject _currentSelectedShip;

	public string InsufficientFoundsMessage;
	/// <summary>
	/// Confirmation message shown in ExpCN builds before diamonds are exchanged for missing coins.
	/// </summary>
	public string ExchangeDiamondsMessage;

	/// <summary>
	/// Control scheme captured when settings open. It starts at -1 until settings have been opened
	/// once.
	/// </summary>
	private int prevSettingControlls = -1;
	
	/// <summary>
	/// Instantiated when settings close with a newly chosen pad control scheme. The prefab below
	/// does the same for its own control scheme.
	/// </summary>
	public GameObject padSplashPrefab;
	public GameObject dallaraSplashPrefab;

	/// <summary>
	/// Widget focused when settings last closed. Reopening settings selects it again, or selects
	/// the music switch on first open.
	/// </summary>
	private GameObject settingWindowLastWidget;

	// hack
	private bool _isGarageOpen;
	/// <summary>
	/// Along with _isGarageOpen, this flag tells the music, settings, garage and shop handlers
	/// whether a panel must be tweened out and have its input disabled before another opens.
	/// </summary>
	private bool _isShopOpen;

	// Sub-Menu flow helper
	private MultiplayerMenuSurvival.SubMenuType _prevMenu;

	/// <summary>
	/// False only on the first visit to this menu. Start reads it before writing
	/// FIRST_TIME_IN_MULTI_MENU as true, and GivePlayerPrizes uses it to award the one-time welcome
	/// prize.
	/// </summary>
	private bool _nextRun;
	/// <summary>
	/// Deactivated in Start for WorldPaid builds when GameManager.GooglePlay exists and has
	/// UseGooglePlay set.
	/// </summary>
	public GameObject[] ObjectsToTurnOffForGooglePlay = new GameObject[0];
	/// <summary>
	/// Key bindings turned off while a top button is hovered or the insufficient-funds popup is
	/// showing, and turned back on afterwards.
	/// </summary>
	public UIButtonKeyBinding[] allStartButtons;
	/// <summary>
	/// Key bindings turned off while the garage, shop, music or settings panel is open, and turned
	/// on again by their back buttons.
	/// </summary>
	public UIButtonKeyBinding[] allBackButtons;
	/// <summary>
	/// Target that ShopBackBtn selects when the shop closes. Only SetTopToBottomReturnButton
	/// assigns it, and only in WorldPaid builds, so elsewhere it stays null.
	/// </summary>
	private GameObject _selectAfterShopBack;

	/// <summary>
	/// Exposes the sub-menu recorded by the mode buttons, for example to code that needs to know
	/// where a back action returns.
	/// </summary>
	public MultiplayerMenuSurvival.SubMenuType PreviousMenu
	{
		get { return _prevMenu; }
	}

	/// <summary>
	/// Set by SetToSpeedMatch and SetToKillMatch.
	/// </summary>
	bool isSpeedModeSelect = true;

	/// <summary>
	/// Runs after a scene load. It logs the current deploy setup's tags joined as "tag, " pieces
	/// (tags A and B log "A, B, "), clears the temporary mute and reapplies the stored sound volume
	/// when a MusicPlayer instance exists.
	/// </summary>
	void OnLevelWasLoaded(int index)
	{
		string tagList = string.Empty;
		foreach (string deployTag in DeployManager.Settings.Setups[ DeployManager.Settings.CurrentDeployIndex ].Tags)
		{
			tagList = tagList + deployTag + ", ";
		}

		Debug.Log(string.Format("Deploy tags {0}.", tagList));

		GameManager.Instance.settings.IsSoundTemporaryMuted = false;

		if (MusicPlayer.Instance != null)
		{
			MusicPlayer.Instance.soundVolume(GameManager.Instance.settings.soundVolume);
		}
	}

	/// <summary>
	/// Asks the player to accept a Game Center invitation. On accept it records GameCenter as the
	/// previous menu before switching, so later garage, shop or settings round trips come back to
	/// it. It then hides the main menu, shows the Game Center sub-menu, sets the WasInvited flag
	/// and connects.
	/// </summary>
	void HandleGameCenterInvitation()
	{
		PopupWindow.ShowLocalizedPopup(() => 
		{
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.GameCenter;

			SwitchPrevMenu(MultiplayerMenuSurvival.SubMenuType.None, false);

			SwitchPrevMenu(MultiplayerMenuSurvival.SubMenuType.GameCenter, true);

			GameManager.Instance.multiplayer.GameCenter.WasInvited = true;

			GameCenterMatchMenu.ConnectToGameCenterGame();
		}, 
        () => {}, "acceptInvitation");
	}

	/// <summary>
	/// Same flow as HandleGameCenterInvitation, but it opens the Google Play sub-menu and connects
	/// through GooglePlayMatchMenu. The string argument is not read.
	/// </summary>
	void HandleGooglePlayInvitation(string obj)
	{
		PopupWindow.ShowLocalizedPopup(() => 
		{
			_prevMenu = MultiplayerMenuSurvival.SubMenuType.GooglePlay;

			SwitchPrevMenu(MultiplayerMenuSurvival.SubMenuType.None, false);

			SwitchPrevMenu(MultiplayerMenuSurvival.SubMenuType.GooglePlay, true);

			GameManager.Instance.multiplayer.GameCenter.WasInvited = true;

			GooglePlayMatchMenu.ConnectToGooglePlayGame();
		}, 
		() => {}, "acceptInvitation");
	}

    /// <summary>
    /// Assigning true also checks the connection right away. If the server is disconnected or the
    /// user is not logged in, HandleDisconnected runs at once, so the setter doubles as a
    /// connection check.
    /// </summary>
    public bool ReactOnDisconect
    {
        get 
        { 
            return reactOnDisconect; 
        }
        set
        {
            reactOnDisconect = value;
            if(reactOnDisconect)
            {
                if(!GameManager.Instance.server.IsConnected || !GameManager.Instance.server.User.IsLoggedIn)
                {
                    HandleDisconnected(this, EventArgs.Empty);
                }
            }
        }
    }
    
    /// <summary>
    /// Backing field. HandleDisconnected shows its popup only while this is true.
    /// </summary>
    bool reactOnDisconect = true;

	/// <summary>
	/// Two variants of this menu can exist, told apart by isChinaMenu. WorldPaid builds deactivate
	/// the China variant, and ExpCN builds deactivate the other one. Other deploy types, such as
	/// China, leave whichever variant this is active.
	/// </summary>
	void Awake()
	{
		if (GameManager.Instance.GameDeployType == GameType.WorldPaid && isChinaMenu)
		{
			gameObject.SetActive(false);
			return;
		}

		if (GameManager.Instance.GameDeployType == GameType.ExpCN && !isChinaMenu)
		{
			gameObject.SetActive(false);
			return;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Resumes server event dispatch only when multiplayer is active.
		if (GameManager.Instance.multiplayer.IsActive)
		{
			GameManager.Instance.server.ResumeEventsDispatch();
		}

        // Runs the connection check immediately through the property setter.
        ReactOnDisconect = true;

		// Reads the first-visit flag before writing it, so _nextRun is false exactly once, on the
		// first Start that finds no stored true.
		_nextRun = PreferencesWrapper.loadBoolPropery("FIRST_TIME_IN_MULTI_MENU");
		PreferencesWrapper.savePropery("FIRST_TIME_IN_MULTI_MENU", true);

		_prevMenu = MultiplayerMenuSurvival.SubMenuType.None;

		// The garage instance must exist before ShowShip, because ShowShip searches the ShipModels
		// taken from it.
		GarageSceneHierarchy = (GameObject)Instantiate(GaragePrefab);

		Garage garage = GarageSceneHierarchy.GetComponent<Garage>();

		ShipModels = garage.ShipModels;

		CameraRotator.TransformToRotate = garage.TransformToRotate;
        
		// Shows the current profile's ship, using an empty name when the profile has no ship, in
		// which case only the multiplayer ship name can match a model.
		ShowShip(GameManager.Instance.dummy.player.Current.getShipProfile().ship != null ? GameManager.Instance.dummy.player.Current.getShipProfile().ship.name : string.Empty, GameManager.Instance.dummy.player.Current.getShipProfile().MultiplayerShip.name);

		// wire

		GameManager.Instance.LevelLoadingEvent += HandleLevelLoadingEvent;
		// These subscriptions are mirrored one for one in UnsubscribeEvents. Adding a handler here
		// without removing it there leaves it attached after this menu leaves the scene.
		GameManager.Instance.dummy.player.BigPointsChanged += HandleBigPointsChanged;
		GameManager.Instance.dummy.player.InsufficientFounds += HandleInsufficientFounds;
		GameManager.Instance.server.Disconnected += HandleDisconnected;
		GameManager.Instance.dummy.player.SmallPointsChanged += HandleSmallPointsChanged;
		GameManager.Instance.settings.IsSoundTemporaryMuted = false;
		GameManager.Instance.settings.IsVibrationTeporaryOff = false;
		GameManager.Instance.DemoLockManager.GameUnlocked += HandleGameUnlocked;

		// Applies the quality settings to the instantiated garage, which the scene's own setup
		// would not cover because it was created at runtime.
		GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(GarageSceneHierarchy);

		GameManager.Instance.mainMenu = null;
		// Registers this object as the active multiplayer menu and clears the single-player menu
		// reference.
		GameManager.Instance.multiMainMenu = this;

		// In iOSfree builds, the remove-ads button is hidden once the stored purchase flag is
		// true. A missing flag defaults to false.
		if (DeployManager.ValidateTag("iOSfree") && PreferencesWrapper.loadBoolPropery("Remove_adsbought", false))
		{
			ShopMenu.HideRemoveAdsBtn();
		}

		// The ExpCN and China builds hide the social and store buttons, compact the top row, and
		// send any pending race results to the rankings.
		if (GameManager.Instance.GameDeployType == GameType.ExpCN || GameManager.Instance.GameDeployType == GameType.China)
		{
			FacebookBtn.gameObject.SetActive(false);
			WeldedexGamesBtn.gameObject.SetActive(false);
			MoreGamesBtn.gameObject.SetActive(false);
            GameCenterBtn.gameObject.SetActive(false);
			TopButtonsGrid.Reposition();

			// In these builds FeedbackButton shows a localized info popup instead of doing
			// anything else.
			FeedbackButton.OnButtonUp += () => InfoWindow.ShowLocalizedPopup(()=>{}, "feedbackMsg", "ok");

			if (SpeedMatchRank != null)
			{
				SpeedMatchRank.init();
			}
			if (KillMatchRank != null)
			{
				KillMatchRank.init();
			}

			// Sends any kill or speed race results that have not been sent yet to the ranking
			// server.
			TryAddRaceResultToDB_China();
		}
		else
		{
			// top buttons
			FacebookBtn.OnButtonUp += () =>
			                          {
				                          GameManager.Instance.AchievementManager.WeldedexFan.Liked = true;
				                          Application.OpenURL(GameManager.Instance.FacebookUrl);
			                          };
			FacebookBtn.OnButtonHover += () =>
			                             {
											// While a top button is hovered, the start-button key
											// bindings are off, so the start key cannot trigger a
											// mode button underneath.
											EnableAllStartButtons(false);
			                             };
			FacebookBtn.OnButtonUnHover += () =>
			                               {
											EnableAllStartButtons(true);
			                               };

			WeldedexGamesBtn.OnButtonUp += () => { Application.OpenURL(GameManager.Instance.WeldedexGamesUrl); };
			WeldedexGamesBtn.OnButtonHover += () =>
			                                 {
											EnableAllStartButtons(false);
			                                 };
			WeldedexGamesBtn.OnButtonUnHover += () =>
			                                   {
											EnableAllStartButtons(true);
			                                   };

			MoreGamesBtn.OnButtonUp += () =>
			                           {
				                           // iPhone and OSX players get one store URL, and every
				                           // other platform gets the second.
				                           if (Application.platform == RuntimePlatform.IPhonePlayer
				                               || Application.platform == RuntimePlatform.OSXPlayer)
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
                // The achievements overlay opens only under the GooglePlay tag. Under any other
                // tag the press does nothing.
                if(DeployManager.ValidateTag("GooglePlay"))
                {
					PlayGameServices.showAchievements();
                }
			};

			// WP8 builds hide the achievement, store, Game Center, match-mode, scrolling shop
			// message and back-to-login entries.
			if (DeployManager.ValidateTag("WP8")){
				AchivementsBtn.gameObject.SetActive(false);
				MoreGamesBtn.gameObject.SetActive(false);
				GameCenterBtn.gameObject.SetActive(false);
                GameCenterMatchModeBtn.gameObject.SetActive(false);
				ShopScrollingMsg.SetActive(false);
				BackToChoiceBtn.gameObject.SetActive(false);
			}

			// Repositions the grid after hiding buttons, so the remaining top buttons close up.
			TopButtonsGrid.Reposition();
		}

		// Relinks key navigation only around buttons still active, in this order. The achievements
		// block runs last, so when both MoreGamesBtn and AchivementsBtn are active, FacebookBtn's
		// left neighbour ends up as AchivementsBtn.
		if (MoreGamesBtn.gameObject.activeSelf)
		{
			GarageBtn.GetComponent<UIButtonKeys>().
			    selectOnRight = MoreGamesBtn.GetComponent<UIButtonKeys>();
			FacebookBtn.GetComponent<UIButtonKeys>().selectOnLeft =
				MoreGamesBtn.GetComponent<UIButtonKeys>();
		}
		if (GameCenterBtn.gameObject.activeSelf)
		{
			FacebookBtn.GetComponent<UIButtonKeys>().
			    selectOnRight = GameCenterBtn.GetComponent<UIButtonKeys>();
			MusicBtn.GetComponent<UIButtonKeys>().selectOnLeft =
				GameCenterBtn.GetComponent<UIButtonKeys>();
		}

		if (AchivementsBtn.gameObject.activeSelf)
		{
			FacebookBtn.GetComponent<UIButtonKeys>().selectOnLeft =
				AchivementsBtn.GetComponent<UIButtonKeys>();
			MoreGamesBtn.GetComponent<UIButtonKeys>().selectOnRight =
				AchivementsBtn.GetComponent<UIButtonKeys>();
		}

		// Game Mode selection
		QuitBtn.OnButtonUp += () =>
		                      {
			                      // Quitting asks for confirmation first, and cancel does nothing.
			                      PopupWindow.ShowLocalizedPopup(() =>
			                                                     {
				                                                     Application.Quit();
			                                                     }, () => { },
			                                                     QuitMessage);
		                      };

		GarageBtn.OnButtonUp += () =>
		                        {
			                        // The flag is set before SwitchPrevMenu, so other handlers see
			                        // the garage as open.
			                        _isGarageOpen = true;

			                        // Hides the current sub-menu and disables its input before the
			                        // garage takes input.
			                        SwitchPrevMenu(_prevMenu, false);
			                        ChangeInputOnHierarchy(GarageHierarchyRoot, true);

									// Only the garage back key stays bound, so a back key press
									// cannot also close the shop.
									ChangeUIButtonKeyBindingEnabled(GarageBackBtn.gameObject, true);
									ChangeUIButtonKeyBindingEnabled(ShopBackBtn.gameObject, false);

			                        // Closes the shop when the garage opens over it.
			                        if (_isShopOpen)
			                        {
				                        _isShopOpen = false;
				                        TweenHierarchy(ShopHierarchyRoot, false);
				                        ChangeInputOnHierarchy(ShopHierarchyRoot, false);
			                        }

			                        // The garage shows the Selected profile, while the menu
			                        // elsewhere shows the Current one.
			                        ShowShip(GameManager.Instance.dummy.player.Selected.getShipProfile().ship != null ? GameManager.Instance.dummy.player.Selected.getShipProfile().ship.name : string.Empty, GameManager.Instance.dummy.player.Selected.getShipProfile().MultiplayerShip.name);

			                        // Disables the main back-key binding and every back-button
			                        // binding while the garage is open.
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

		// Closes the garage and shows the previous sub-menu again.
		GarageBackBtn.OnButtonUp += () =>
		                            {
			                            _isGarageOpen = false;
			                            SwitchPrevMenu(_prevMenu, true);

			                            // Swaps the preview back only when the selected index
			                            // differs from the current one. For example, with
			                            // SelectedIndex 2 and CurrentIndex 0, the current
			                            // profile's ship is shown again.
			                            if (GameManager.Instance.dummy.player.SelectedIndex != GameManager.Instance.dummy.player.CurrentIndex)
			                            {
				                            ShowShip(GameManager.Instance.dummy.player.Current.getShipProfile().ship == null ? string.Empty : GameManager.Instance.dummy.player.Current.getShipProfile().ship.name, GameManager.Instance.dummy.player.Current.getShipProfile().MultiplayerShip.name);
			                            }

										EnableAllBackButtons(true);
		                            };

		ShopBtn.OnButtonUp += () =>
		                      {
                                // Under the WP8 tag the shop button only logs, and no panel opens.
                                if(!DeployManager.ValidateTag("WP8"))
                                {
			                        // Enables shop input and leaves only the shop's back-key
			                        // binding active before OpenShop hides the previous menu.
			                        ChangeInputOnHierarchy(ShopHierarchyRoot, true);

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
                                }
		                      };

		// Closes the shop, shows the previous sub-menu again and moves key focus to the stored
		// return target.
		ShopBackBtn.OnButtonUp += () =>
		                          {
			                          _isShopOpen = false;

			                          SwitchPrevMenu(_prevMenu, true);

									UICamera.selectedObject = _selectAfterShopBack;

									EnableAllBackButtons(true);
		                          };

		// Back buttons reset _prevMenu to None and restore main menu input. They also point the
		// top buttons' down-navigation at GooglePlayMatchModeBtn and enable the main back-key
		// binding.
		GhostModeBackBtn.OnButtonUp += () =>
		                               {
			                               _prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			                               ChangeInputOnHierarchy(MainMenuRoot, true);
			                               SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			                               ChangeBackToChoiceEnabled(true);
		                               };

		// Mode buttons record their SubMenuType so that SwitchPrevMenu, the garage, the shop and
		// level-load survival know which panel to return to.
		GhostModeBtn.OnButtonUp += () =>
		                           {
			                           _prevMenu = MultiplayerMenuSurvival.SubMenuType.Ghost;
			                           ChangeInputOnHierarchy(MainMenuRoot, false);
			                           ChangeBackToChoiceEnabled(false);
		                           };

        GameCenterMatchModeBackBtn.OnButtonUp += () =>
                               {
			                               _prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			                               ChangeInputOnHierarchy(MainMenuRoot, true);
			                               SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			                               ChangeBackToChoiceEnabled(true);
		                               };

        GameCenterMatchModeBtn.OnButtonUp += () =>
                           {
			                           _prevMenu = MultiplayerMenuSurvival.SubMenuType.GameCenter;
			                           ChangeInputOnHierarchy(MainMenuRoot, false);
			                           ChangeBackToChoiceEnabled(false);
		                           };

        GooglePlayMatchModeBackBtn.OnButtonUp += () =>
                               {
			                               _prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			                               ChangeInputOnHierarchy(MainMenuRoot, true);
			                               SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			                               ChangeBackToChoiceEnabled(true);
		                               };

        GooglePlayMatchModeBtn.OnButtonUp += () =>
                           {
			                           _prevMenu = MultiplayerMenuSurvival.SubMenuType.GooglePlay;
			                           ChangeInputOnHierarchy(MainMenuRoot, false);
			                           ChangeBackToChoiceEnabled(false);
		                           };

		BetModeBtn.OnButtonUp += () =>
		                         {
			                         _prevMenu = MultiplayerMenuSurvival.SubMenuType.Bet;
			                         ChangeInputOnHierarchy(MainMenuRoot, false);
			                         ChangeBackToChoiceEnabled(false);
		                         };

		BetModeBackBtn.OnButtonUp += () =>
		                             {
			                             _prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			                             ChangeInputOnHierarchy(MainMenuRoot, true);
			                             SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			                             ChangeBackToChoiceEnabled(true);
		                             };

		MultiplayerModeBtn.OnButtonUp += () =>
		                                 {
			                                 _prevMenu = MultiplayerMenuSurvival.SubMenuType.Multiplayer;
			                                 ChangeInputOnHierarchy(MainMenuRoot, false);
			                                 ChangeBackToChoiceEnabled(false);
		                                 };

		MultiplayerModeBackBtn.OnButtonUp += () =>
		                                     {
			                                     _prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			                                     ChangeInputOnHierarchy(MainMenuRoot, true);
			                                     SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			                                     ChangeBackToChoiceEnabled(true);
		                                     };

		MultDestructModeBtn.OnButtonUp += () =>
		                                  {
			                                  _prevMenu =
				                                  MultiplayerMenuSurvival.SubMenuType.Destrucion;
			                                  ChangeInputOnHierarchy(MainMenuRoot, false);
			                                  ChangeBackToChoiceEnabled(false);
		                                  };

		MultDestructModeBackBtn.OnButtonUp += () =>
		                                      {
			                                      _prevMenu =
				                                      MultiplayerMenuSurvival.SubMenuType.None;
			                                      ChangeInputOnHierarchy(MainMenuRoot, true);
			                                      SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
			                                      ChangeBackToChoiceEnabled(true);
		                                      };

		// A separate lambda is added to each array element, all selecting ChinaBet.
		foreach (HUDButton hudButton in SpeedMatchMenuBtn)
		{
			hudButton.OnButtonUp += () =>
			                        {
				                        _prevMenu = MultiplayerMenuSurvival.SubMenuType.ChinaBet;
				                        ChangeInputOnHierarchy(MainMenuRoot, false);
				                        ChangeBackToChoiceEnabled(false);
			                        };
		}

		// This back button and KillMatchMenuBackBtn restore main menu input but leave the top
		// buttons' down-navigation target as it was.
		SpeedMatchMenuBackBtn.OnButtonUp += () =>
		                                    {
			                                    _prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			                                    ChangeInputOnHierarchy(MainMenuRoot, true);
			                                    ChangeBackToChoiceEnabled(true);
		                                    };

		foreach (HUDButton hudButton in KillMatchMenuBtn)
		{
			hudButton.OnButtonUp += () =>
			                        {
				                        _prevMenu = MultiplayerMenuSurvival.SubMenuType.ChinaKill;
				                        ChangeInputOnHierarchy(MainMenuRoot, false);
				                        ChangeBackToChoiceEnabled(false);
			                        };
		}

		KillMatchMenuBackBtn.OnButtonUp += () =>
		                                   {
			                                   _prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
			                                   ChangeInputOnHierarchy(MainMenuRoot, true);
			                                   ChangeBackToChoiceEnabled(true);
		                                   };
		ChinaRankingBtn.OnButtonUp += () =>
		{
		};

		// ExpCN builds leave the tutorial buttons unwired.
		if (GameManager.Instance.GameDeployType != GameType.ExpCN)
		{
			TutorialBtn.OnButtonUp += () =>
			                          {
				                          _prevMenu = MultiplayerMenuSurvival.SubMenuType.Tutorial;
				                          ChangeInputOnHierarchy(MainMenuRoot, false);
				                          ChangeBackToChoiceEnabled(false);
			                          };

			TutorialBackBtn.OnButtonUp += () =>
			                              {
				                              _prevMenu = MultiplayerMenuSurvival.SubMenuType.None;
				                              ChangeInputOnHierarchy(MainMenuRoot, true);
				                              ChangeBackToChoiceEnabled(true);
			                              };
		}

		// Logs out with auto-login blocked and returns to the login scene.
		BackToChoiceBtn.OnButtonUp += () =>
		                              {
			                              BackToLoginScreen();
		                              };

		// Logs out, disconnects and loads the main menu scene.
		MainMenuBackBtn.OnButtonUp += () =>
		                              {
			                              BackToSelect();
		                              };

		// Hides the current sub-menu, then closes the shop or garage if one is open, restoring the
		// current ship when the garage preview had switched.
		MusicBtn.OnButtonUp += () =>
		                       {
			                       SwitchPrevMenu(_prevMenu, false);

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
				                       if (GameManager.Instance.dummy.player.SelectedIndex !=
				                           GameManager.Instance.dummy.player.CurrentIndex)
				                       {
											ShowShip(GameManager.Instance.dummy.player.Current.getShipProfile().ship == null ? string.Empty : GameManager.Instance.dummy.player.Current.getShipProfile().ship.name, GameManager.Instance.dummy.player.Current.getShipProfile().MultiplayerShip.name);
				                       }
			                       }

			                       // Moves key focus to the selected playlist entry and suspends
			                       // back bindings until MusicBackBtn.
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

		// Settings opens the same way music does: the previous panel is hidden, and the shop or
		// garage is closed with its colliders off.
		SettingsBtn.OnButtonUp += () =>
		                          {
			                          SwitchPrevMenu(_prevMenu, false);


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
				                          if (GameManager.Instance.dummy.player.SelectedIndex !=
				                              GameManager.Instance.dummy.player.CurrentIndex)
				                          {
											ShowShip(GameManager.Instance.dummy.player.Current.getShipProfile().ship == null ? string.Empty : GameManager.Instance.dummy.player.Current.getShipProfile().ship.name, GameManager.Instance.dummy.player.Current.getShipProfile().MultiplayerShip.name);
				                          }
			                          }

			                          ChangeBackToChoiceEnabled(false);
			                          EnableAllBackButtons(false);

			                          // SettingsBtn's own key navigation is turned off while
			                          // settings are open and turned back on by SettingsBackBtn.
			                          UIButtonKeys ubk = SettingsBtn.GetComponent<UIButtonKeys>();
			                          if (ubk != null)
			                          {
				                          ubk.enabled = false;
			                          }

									// On first open focus goes to the music switch. After that it
									// returns to the widget focused when settings last closed.
									if (settingWindowLastWidget == null)
									{
									UICamera.selectedObject = SettingMenu.MusicSwitch.gameObject;
									}
									else
									{
										UICamera.selectedObject = settingWindowLastWidget;
									}
									
									// Stores the control scheme when settings open. Closing
									// settings compares against it, to show the pad or Dallara splash
									// only after a change.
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

		// Shows the previous sub-menu, restores back bindings and SettingsBtn's navigation, then
		// saves the focused widget before moving focus back to SettingsBtn.
		SettingsBackBtn.OnButtonUp += () =>
		                              {
			                              SwitchPrevMenu(_prevMenu, true);


									EnableAllBackButtons(true);
			                              UIButtonKeys ubk = SettingsBtn.GetComponent<UIButtonKeys>();
			                              if (ubk != null)
			                              {
				                              ubk.enabled = true;
			                              }

			                              // Must run before selectedObject is reassigned, or the
			                              // stored widget would be SettingsBtn itself.
			                              settingWindowLastWidget = UICamera.selectedObject;

			                              UICamera.selectedObject = SettingsBtn.gameObject;

			                              // A splash appears only when its prefab is set, the
			                              // control index differs from the one stored on opening
			                              // and the active scheme is of the matching type. For
			                              // example, stored 0, now 1 with a PadControllerControl
			                              // scheme instantiates the pad splash once.
			                              if (padSplashPrefab != null &&
			                                  GameManager.Instance.settings.CurrentControl !=
			                                  prevSettingControlls &&
			                                  GameManager.Instance.settings.CurrentControlScheme is
			                                  PadControllerControl)
			                              {
				                              Instantiate(padSplashPrefab);
			                              }

			                              if (dallaraSplashPrefab != null &&
			                                  GameManager.Instance.settings.CurrentControl !=
			                                  prevSettingControlls &&
			                                  GameManager.Instance.settings.CurrentControlScheme is
			                                  DallaraAndroidControl)
			                              {
				                              Instantiate(dallaraSplashPrefab);
			                              }
		                              };

		// Music closes by showing the previous sub-menu again. Back bindings turned off by
		// MusicBtn are not restored here.
		MusicBackBtn.OnButtonUp += () =>
		                           {
			                           SwitchPrevMenu(_prevMenu, true);
		                           };
		 //Cash
		HardCashAmmountLabel.text = GameManager.Instance.dummy.player.BigPoints.ToString(GameManager.Instance.GameDeployType == GameType.ExpCN ? string.Empty : "N0" );
		CashAmmountLabel.text = GameManager.Instance.dummy.player.SmallPoints.ToString(GameManager.Instance.GameDeployType == GameType.ExpCN ? string.Empty : "N0" );
		// Username

		string username = RuntimeUtils.Normalize(GameManager.Instance.server.User.Username);
		// Falls back to "Player" when the normalized username is null or empty.
		UsernameLabel.text = string.IsNullOrEmpty(username) ? "Player" : username;
		// sub-menu handling

		MultiplayerMenuSurvival menuSurvival =
			(MultiplayerMenuSurvival) FindObjectOfType(typeof (MultiplayerMenuSurvival));

		// A surviving MultiplayerMenuSurvival from the previous scene makes the menu reopen on its
		// LastMenu. The main menu is hidden first, and the object is destroyed so it is read only
		// once.
		if (menuSurvival != null)
		{
			_prevMenu = menuSurvival.LastMenu;
			SwitchPrevMenu(MultiplayerMenuSurvival.SubMenuType.None, false);
			SwitchPrevMenu(menuSurvival.LastMenu, true);
			Destroy(menuSurvival.gameObject);
		}
		
		// Must run after the buttons exist. It hooks both popup windows so key bindings are
		// suspended while a popup shows.
		PreparePopups();

        // Scrolls BottomButtonsGrid to whichever mode button gains selection.
        GooglePlayMatchModeBtn.SelectionChanged += HandleSelectionChanged;
        GameCenterMatchModeBtn.SelectionChanged += HandleSelectionChanged;
		MultiplayerModeBtn.SelectionChanged += HandleSelectionChanged;
		GhostModeBtn.SelectionChanged += HandleSelectionChanged;
		BetModeBtn.SelectionChanged += HandleSelectionChanged;
		TutorialBtn.SelectionChanged += HandleSelectionChanged;
		
		// Sets the initial down-navigation target of the top buttons and the shop's return focus
		// (WorldPaid only).
		SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
		
		// Places GooglePlayMatchModeBtn between TutorialBtn and MultiplayerModeBtn in left and
		// right navigation.
		MultiplayerModeBtn.GetComponent<UIButtonKeys>().selectOnLeft =
		GooglePlayMatchModeBtn.GetComponent<UIButtonKeys>();
		TutorialBtn.GetComponent<UIButtonKeys>().selectOnRight =
		GooglePlayMatchModeBtn.GetComponent<UIButtonKeys>();


		// TURN OFF items for google
        if(GameManager.Instance.GameDeployType == GameType.WorldPaid && GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay)
        {
		    // Entries are used without a null check, so every slot in the array must be assigned.
		    for (int i = 0; i < ObjectsToTurnOffForGooglePlay.Length; i++)
		    {
			    ObjectsToTurnOffForGooglePlay[i].SetActive(false);
		    }
        }
        
		// Awards the welcome or daily prize and stores today's date.
		GivePlayerPrizes();

        // Starts the once-per-second connection check.
        StartCoroutine(CheckConnection());
	}
	
    /// <summary>
    /// Together with SetToKillMatch, only flips isSpeedModeSelect.
    /// </summary>
    public void SetToSpeedMatch()
    {
        isSpeedModeSelect = true;
    }

    public void SetToKillMatch()
    {
        isSpeedModeSelect = false;
    }

    /// <summary>
    /// Each second this assigns true to ReactOnDisconect, which reruns the connection check. While
    /// the server stays disconnected or logged out and reactOnDisconect holds true,
    /// HandleDisconnected runs again every second. The loop ends only when Unity stops the
    /// coroutine with this object.
    /// </summary>
    IEnumerator CheckConnection()
    {
        while(true)
        {
            ReactOnDisconect = true;
            yield return new WaitForSeconds(1);
        }
    }

	/// <summary>
	/// Toggles every UIButtonKeyBinding on MainMenuBackBtn, not on BackToChoiceBtn. True means the
	/// back key can trigger BackToSelect.
	/// </summary>
	void ChangeBackToChoiceEnabled(bool isEnabled)
	{
		UIButtonKeyBinding[] backbtnButtonKeyBindings =
			MainMenuBackBtn.GetComponents<UIButtonKeyBinding>();
		foreach (UIButtonKeyBinding keyBinding in backbtnButtonKeyBindings)
		{
			keyBinding.enabled = isEnabled;
		}
	}

	/// <summary>
	/// Toggles every UIButtonKeyBinding component directly on the given object, not on its
	/// children.
	/// </summary>
	void ChangeUIButtonKeyBindingEnabled(GameObject goToChange, bool isEnabled)
	{
		UIButtonKeyBinding[] keyBindings =
			goToChange.GetComponents<UIButtonKeyBinding>();
		foreach (UIButtonKeyBinding keyBinding in keyBindings)
		{
			keyBinding.enabled = isEnabled;
		}
	}

	/// <summary>
	/// After the game is unlocked, an info popup is shown, and its OK leaves through BackToSelect,
	/// which logs out and loads the main menu.
	/// </summary>
	void HandleGameUnlocked(object sender, EventArgs e)
	{
		InfoWindow.ShowLocalizedPopup(() => 
                                      { 
			                             BackToSelect();
		                              },
		                              GameUnlockedMsg, OkText);
	}

	/// <summary>
	/// Shows the disconnection popup only while reactOnDisconect is true. OK leads to BackToSelect,
	/// which unsubscribes this handler.
	/// </summary>
	void HandleDisconnected(object sender, EventArgs e)
	{
        if(reactOnDisconect)
        {
		    InfoWindow.ShowLocalizedPopup(() => 
                                          { 
			                                 BackToSelect();
		                                  },
		                                  DisconnectedMessage, OkText);
        }
	}

	/// <summary>
	/// Buys what the player lacks. NoMicropayments builds only show a notice. ExpCN builds exchange
	/// diamonds for missing coins, or buy a money pack for missing hard currency. Other builds buy
	/// the optimal money pack. When one pack cannot cover the shortfall, a one-shot OnBuyEvent
	/// handler calls this method again with the remainder after a successful purchase.
	/// </summary>
	void HandleInsufficientFounds(object sender, InsuficientFoundsEventArgs e)
	{
		if (DeployManager.ValidateTag("NoMicropayments"))
		{
			// Start and back bindings stay off until the notice's OK callback turns them back on.
			EnableAllStartButtons(false);
			EnableAllBackButtons(false);
			InfoWindow.ShowLocalizedPopup(
				() => { 
					EnableAllStartButtons(true);
					EnableAllBackButtons(true);
				},
				InsufficientFunds,
				OkText
			);
			return;
		}

		if(GameManager.Instance.GameDeployType == GameType.ExpCN)
        {
            if(e.MissingSoftFounds>0)
            {
                // Only after the player confirms the exchange.
                PopupWindow.ShowLocalizedPopup(()=>
                {
                    // SmallPoints is sampled before and after the exchange to measure what it
                    // added. Missing 300 coins with 200 gained gives requiredSoft 100.
                    int startSmallPoints = GameManager.Instance.dummy.player.SmallPoints;

                    string packId = GameManager.Instance.shop.ExchangeDiamondsToCoins(e.MissingSoftFounds, e.MissingHardFounds);
                    
                    int requiredSoft = e.MissingSoftFounds - (GameManager.Instance.dummy.player.SmallPoints - startSmallPoints);
                    
                    if(requiredSoft > 0)
                    {
                        // An empty pack id from the first exchange triggers a second exchange
                        // attempt for the reduced amount.
                        if(packId.Length == 0)
                        {
                            packId = GameManager.Instance.shop.ExchangeDiamondsToCoins(requiredSoft, e.MissingHardFounds);
                        }

                        MoneyItem moneyPack = GameManager.Instance.shop.moneys.FirstOrDefault(i=>i.getID().Equals(packId));

                        ShopWrapper.BuyHandler handler = null;
                        // The handler ignores purchases with other ids and removes itself on the
                        // first matching one. Only a success retries with (requiredSoft, 0). A
                        // failed purchase ends the chain.
                        handler = (string id, bool success)=>
                        {
                            if(id == packId)
                            {
                                GameManager.Instance.shop.OnBuyEvent -= handler;
                                if(success)
                                {
                                    HandleInsufficientFounds(sender, new InsuficientFoundsEventArgs(requiredSoft, 0));
                                }
                            }
                        };
                        GameManager.Instance.shop.OnBuyEvent += handler;

                        // The handler is attached before buyItem, so an immediate OnBuyEvent is
                        // not missed.
                        GameManager.Instance.shop.buyItem(packId);
                    }
                }, ()=>{}, ExchangeDiamondsMessage);
            }
            else
            {
                // Reached when MissingSoftFounds is zero or below, so only hard currency is short.
                string moneyPackId = GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds);

                MoneyItem moneyPack = GameManager.Instance.shop.moneys.FirstOrDefault(i=>i.getID().Equals(moneyPackId));
                // A follow-up is attached only when the pack is found and its hardMoney falls
                // short. Missing 50 with a 30 pack retries for 20 after success. The soft
                // remainder, MissingSoftFounds minus softMoney, can be zero or negative.
                if(moneyPack != null && moneyPack.hardMoney < e.MissingHardFounds)
                {
                    ShopWrapper.BuyHandler handler = null;
                    handler = (string id, bool success)=>
                    {
                        if(id == moneyPackId)
                        {
                            GameManager.Instance.shop.OnBuyEvent -= handler;
                            if(success)
                            {
                                HandleInsufficientFounds(sender, new InsuficientFoundsEventArgs(e.MissingSoftFounds - moneyPack.softMoney, e.MissingHardFounds - moneyPack.hardMoney));
                            }
                        }
                    };
                    GameManager.Instance.shop.OnBuyEvent += handler;
                }

                // Runs even when no pack matched the id, without any follow-up.
                GameManager.Instance.shop.buyItem(moneyPackId);
            }
        }
        else
        {
            string moneyPackId = GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds);

            MoneyItem moneyPack = GameManager.Instance.shop.moneys.FirstOrDefault(i=>i.getID().Equals(moneyPackId));
            // Same chain keyed on soft money. Missing 1500 with a pack giving 1000 retries for 500
            // after a successful purchase.
            if(moneyPack != null && moneyPack.softMoney < e.MissingSoftFounds)
            {
                ShopWrapper.BuyHandler handler = null;
                handler = (string id, bool success)=>
                {
                    if(id == moneyPackId)
                    {
                        GameManager.Instance.shop.OnBuyEvent -= handler;
                        if(success)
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

	/// <summary>
	/// show=true tweens the sub-menu's root in and enables its colliders, and show=false does the
	/// reverse. None also sets the top buttons' return target (on show) and the main back-key
	/// binding. Values without a case do nothing.
	/// </summary>
	private void SwitchPrevMenu(MultiplayerMenuSurvival.SubMenuType prevMenu, bool show)
	{
		switch (prevMenu)
		{
			case MultiplayerMenuSurvival.SubMenuType.None:
				TweenHierarchy(MainMenuRoot, show);
				ChangeInputOnHierarchy(MainMenuRoot, show);
				if (show)
				{
					SetTopToBottomReturnButton(GooglePlayMatchModeBtn.gameObject);
				}
				ChangeBackToChoiceEnabled(show);
				break;
			case MultiplayerMenuSurvival.SubMenuType.Multiplayer:
				// Multiplayer and Destrucion both refresh MultiplayerRaceMenu before tweening.
				MultiplayerRaceMenu.Refresh();
				TweenHierarchy(MultiplayerHierarchyRoot, show);
				ChangeInputOnHierarchy(MultiplayerHierarchyRoot, show);
				break;

			case MultiplayerMenuSurvival.SubMenuType.Ghost:
				ChangeInputOnHierarchy(GhostHierarchyRoot, show);
				TweenHierarchy(GhostHierarchyRoot, show);
				GhostRaceMenu.Refresh();
				break;

			case MultiplayerMenuSurvival.SubMenuType.Bet:
				ChangeInputOnHierarchy(BetHierarchyRoot, show);
				TweenHierarchy(BetHierarchyRoot, show);
				break;

			case MultiplayerMenuSurvival.SubMenuType.GameCenter:
				ChangeInputOnHierarchy(GameCenterMatchHierarchyRoot, show);
				TweenHierarchy(GameCenterMatchHierarchyRoot, show);
				GameCenterMatchMenu.Refresh();
				break;

			case MultiplayerMenuSurvival.SubMenuType.GooglePlay:
				ChangeInputOnHierarchy(GooglePlayMatchHierarchyRoot, show);
				TweenHierarchy(GooglePlayMatchHierarchyRoot, show);
				GooglePlayMatchMenu.Refresh();
				break;

			case MultiplayerMenuSurvival.SubMenuType.Destrucion:
				MultiplayerRaceMenu.Refresh();
				TweenHierarchy(MulitDestructionMenuHierarchyRoot, show);
				ChangeInputOnHierarchy(MulitDestructionMenuHierarchyRoot, show);
				break;

			case MultiplayerMenuSurvival.SubMenuType.ChinaBet:
				ChangeInputOnHierarchy(SpeedMatchMenuHierarchyRoot, show);
				TweenHierarchy(SpeedMatchMenuHierarchyRoot, show);
				break;
			case MultiplayerMenuSurvival.SubMenuType.ChinaKill:
				ChangeInputOnHierarchy(KillMatchMenuHierarchyRoot, show);
				TweenHierarchy(KillMatchMenuHierarchyRoot, show);
				break;
			case MultiplayerMenuSurvival.SubMenuType.Tutorial:
				ChangeInputOnHierarchy(TutorialMenuHierarchyRoot, show);
				TweenHierarchy(TutorialMenuHierarchyRoot, show);
				break;
			case MultiplayerMenuSurvival.SubMenuType.Shop:
				// When _prevMenu is Shop, OpenShop's own SwitchPrevMenu(_prevMenu, false) first
				// deactivates ShopBackBtn, and the SetActive(show) below turns it back on.
				if (show)
				{
					OpenShop();
				}

				ShopBackBtn.gameObject.SetActive(show);
				break;
		}
	}

	/// <summary>
	/// Marks the shop open, hides the current sub-menu, tweens the shop in and refreshes it. If the
	/// garage was open it is tweened out and the current ship is shown again. Colliders are not
	/// touched here, so callers enable shop input themselves.
	/// </summary>
	private void OpenShop()
	{
				_isShopOpen = true;
				SwitchPrevMenu(_prevMenu, false);
				TweenHierarchy(ShopHierarchyRoot, true);
				ShopMenu.Refresh();

				// gambi
				if (_isGarageOpen)
				{
					_isGarageOpen = false;
					TweenHierarchy(GarageHierarchyRoot, false);
					if (GameManager.Instance.dummy.player.SelectedIndex != GameManager.Instance.dummy.player.CurrentIndex)
					{
						ShowShip(GameManager.Instance.dummy.player.Current.getShipProfile().ship == null ? string.Empty: GameManager.Instance.dummy.player.Current.getShipProfile().ship.name, GameManager.Instance.dummy.player.Current.getShipProfile().MultiplayerShip.name);
					}
				}
	}

	/// <summary>
	/// Updates the coin label with the same ExpCN format rule used in Start.
	/// </summary>
	void HandleSmallPointsChanged(object sender, EventArgs e)
	{
		CashAmmountLabel.text = GameManager.Instance.dummy.player.SmallPoints.ToString(GameManager.Instance.GameDeployType == GameType.ExpCN ? string.Empty : "N0" );
	}

	/// <summary>
	/// Updates the hard-currency label with the same format rule.
	/// </summary>
	void HandleBigPointsChanged(object sender, EventArgs e)
	{
		HardCashAmmountLabel.text = GameManager.Instance.dummy.player.BigPoints.ToString(GameManager.Instance.GameDeployType == GameType.ExpCN ? string.Empty : "N0" );
	}

	/// <summary>
	/// Removes the six handlers Start added, so events raised after this menu leaves no longer
	/// reach it. It runs on level loading, BackToSelect and BackToLoginScreen.
	/// </summary>
	private void UnsubscribeEvents()
	{
		GameManager.Instance.dummy.player.InsufficientFounds -= HandleInsufficientFounds;
		GameManager.Instance.LevelLoadingEvent -= HandleLevelLoadingEvent;
		GameManager.Instance.dummy.player.BigPointsChanged -= HandleBigPointsChanged;
		GameManager.Instance.dummy.player.SmallPointsChanged -= HandleSmallPointsChanged;
		GameManager.Instance.server.Disconnected -= HandleDisconnected;
		GameManager.Instance.DemoLockManager.GameUnlocked -= HandleGameUnlocked;
	}

	/// <summary>
	/// Before the next scene loads, stores the open sub-menu in a MultiplayerMenuSurvival object
	/// for the next Start to restore.
	/// </summary>
	private void HandleLevelLoadingEvent(object sender, EventArgs e)
	{
		UnsubscribeEvents();

		CreateMenuSurvival();
	}

	/// <summary>
	/// Unsubscribes first, so HandleDisconnected is already detached when Disconnect is called. It
	/// then logs out, disconnects and loads the main menu scene. Both deploy branches make the same
	/// calls.
	/// </summary>
	private void BackToSelect()
	{
		UnsubscribeEvents();

		if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
		{
			GameManager.Instance.server.User.Logout();
            GameManager.Instance.server.Disconnect();
            GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
		}
		else
		{
			GameManager.Instance.server.User.Logout();
			GameManager.Instance.server.Disconnect();
			GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
		}
	}

	/// <summary>
	/// Sets BlockAutologin before Logout, then loads the login scene without disconnecting the
	/// server.
	/// </summary>
	private void BackToLoginScreen()
	{
		UnsubscribeEvents();

		GameManager.Instance.server.User.BlockAutologin = true;
		GameManager.Instance.server.User.Logout();

		GameManager.Instance.LoadScene(GameManager.Instance.MultiplayerLoginMenuSceneName);
	}

	/// <summary>
	/// A null target falls back to this object. The target is activated, then every UITweener below
	/// it whose tweenGroup equals the argument (0 by default) plays forward or in reverse, and the
	/// others are skipped. Reversing does not deactivate the object. With no tweeners the object is
	/// only activated.
	/// </summary>
	private void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0)
	{
		GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;
		// Are there any victims?
		UITweener[] tweeners = go.GetComponentsInChildren<UITweener>();
		go.SetActive(true);

		if (tweeners.Length == 0)
		{
			return;
		}

		// First we determine if the animation is going to happen
		// Disable or activate child game objects accordingly
		bool activeAnimations = false;

		for (int i = 0, length = tweeners.Length; i < length; ++i)
		{
			UITweener tw = tweeners[i];
			if (tw.tweenGroup != tweenGroup)
				continue;

			if (!activeAnimations && !NGUITools.GetActive(go))
			{
				activeAnimations = true;
				NGUITools.SetActive(go, true);
			}


			tw.Play(forward);
		}
	}

	private void CreateMenuSurvival()
	{
		// LastMenu is copied from _prevMenu at the moment the level starts loading. Start in the
		// next menu finds this object with FindObjectOfType.
		var go = new GameObject("_multiplayerMenuSurvival", typeof (MultiplayerMenuSurvival));
		var menuSurvival = go.GetComponent<MultiplayerMenuSurvival>();
		menuSurvival.LastMenu = _prevMenu;
	}

	/// <summary>
	/// Shows the ship preview.
	/// </summary>
	/// <param name="shipName">Ship name.</param>
	/// <param name="multuplayerShipName">Ship multiplayer name.</param>
	public void ShowShip( string shipName, string multuplayerShipName )
	{
		// Hides the previous preview so only one model stays active.
		if (_currentSelectedShip != null)
		{
			_currentSelectedShip.SetActive(false);
		}
		// When Chinese models are enabled and a model named either name plus "_CHN" exists
		// (case-insensitive), both names get the suffix. "Falcon" with a model "FALCON_CHN"
		// becomes "Falcon_CHN".
		if (GameManager.Instance.ChineseShipsModel)
		{
			foreach(GameObject ship in ShipModels)
			{
				if (ship.name.Equals(shipName + "_CHN", System.StringComparison.InvariantCultureIgnoreCase) ||
				    ship.name.Equals(multuplayerShipName + "_CHN", System.StringComparison.InvariantCultureIgnoreCase))
				{
					shipName += "_CHN";
					multuplayerShipName += "_CHN";
					break;
				}
			}
		}

		// First throws InvalidOperationException when no model matches either name,
		// case-insensitively. The ship name or the multiplayer ship name may match.
		GameObject shipToShow = ShipModels.First(s => s.name.Equals(shipName, System.StringComparison.InvariantCultureIgnoreCase) ||
		                                         s.name.Equals(multuplayerShipName, System.StringComparison.InvariantCultureIgnoreCase));

		_currentSelectedShip = shipToShow;

		_currentSelectedShip.SetActive(true);
	}

	public void TryToUnlockGame()
	{

		// ExpCN buys the unlock item at once. Other builds confirm first, with the message key
		// chosen by whether the shop is a TelecomMenuShop.
		if(GameManager.Instance.GameDeployType == GameType.ExpCN)
        {
			GameManager.Instance.shop.buyItem(GameManager.Instance.shop.unlockGame.getID());
        }
        else
        {
            PopupWindow.ShowLocalizedPopup(()=>
            {
                GameManager.Instance.shop.buyItem(GameManager.Instance.shop.unlockGame.getID());
            }, 
            ()=>{}, 
            GameManager.Instance.shop is TelecomMenuShop ? "unlockGame2" : UnlockGameMsg);
        }
	}

	/// <summary>
	/// Parses the stored date with the current culture and counts whole days to today. A value
	/// stored today gives 0 and returns true, yesterday gives 1 and returns false. A missing or
	/// unparsable value also returns false.
	/// </summary>
	bool WasLoggedToday()
	{
		string lastPlayedDate = PreferencesWrapper.loadStringPropery("LAST_PLAYED_MULTIPLAYER_DATE");
		DateTime date;
		if (DateTime.TryParse(lastPlayedDate, out date))
		{
			TimeSpan sinceLastPlayed = DateTime.Today.Subtract(date);
			return sinceLastPlayed.Days < 1;
		}

		return false;
	}

	/// <summary>
	/// Adds 500 SmallPoints only when OK is pressed. It then offers the tutorial while the
	/// one-time-bonus flag reads false and focuses MultiplayerModeBtn. The amount shown uses the
	/// same ExpCN format rule.
	/// </summary>
	void DailyPrize()
	{
		InfoWindow.ShowLocalizedPopup(
			() => 
				{
					GameManager.Instance.dummy.player.SmallPoints += 500;
					if (!PreferencesWrapper.loadBoolPropery(KEY_WAS_GIVEN_ONE_TIME_BONUS))
					{
								SugestTutorial();
							}
					UICamera.selectedObject = MultiplayerModeBtn.gameObject;
				},
			DailyPrizeMsg,
			OkText, 0, 500.ToString(GameManager.Instance.GameDeployType == GameType.ExpCN ? string.Empty : "N0" ), "h", GameManager.Instance.GameDeployType == GameType.ExpCN ? "s" : "s");
	}

	/// <summary>
	/// Stores today's short date string, which WasLoggedToday parses back.
	/// </summary>
	void MarkTodayPlayed()
	{
		DateTime today = DateTime.Today;
		PreferencesWrapper.savePropery("LAST_PLAYED_MULTIPLAYER_DATE", today.ToShortDateString());
	}
		
	/// <summary>
	/// Runs from Start and on regained focus. The first visit gets the 5000 welcome prize, a later
	/// day gets the daily prize, and a revisit on the same day gets nothing. Today is marked in
	/// each case, so the daily prize waits for the next calendar day after a welcome prize.
	/// </summary>
	void GivePlayerPrizes()
	{
		if(!_nextRun)
		{
			InfoWindow.ShowLocalizedPopup(
				() => 
					{
						// Coins are added only when the popup's OK is pressed.
						GameManager.Instance.dummy.player.SmallPoints += 5000;
						UICamera.selectedObject = MultiplayerModeBtn.gameObject;
					},
				WelcomePrizeMsg,
				OkText, 0, 5000.ToString(GameManager.Instance.GameDeployType == GameType.ExpCN ? string.Empty : "N0" ), "h", GameManager.Instance.GameDeployType == GameType.ExpCN ? "s" : "s");

			// Set at once, so a focus change before OK is pressed does not show a second welcome
			// popup.
			_nextRun = true;
		}
		else if (!WasLoggedToday())
		{
			DailyPrize();
		}

		MarkTodayPlayed();
	}

	/// <summary>
	/// Includes inactive children, so colliders under hidden objects are toggled too and are in the
	/// right state when they reappear.
	/// </summary>
	void ChangeInputOnHierarchy(GameObject go, bool enable)
	{
		Collider[] cols = go.GetComponentsInChildren<Collider>(true);
		foreach (var col in cols)
		{
			col.enabled = enable;
		}
	}

	/// <summary>
	/// Only for WorldPaid builds. Points the down-navigation of each top button that exists and has
	/// UIButtonKeys at the given object's UIButtonKeys, and stores the object as the shop's return
	/// focus.
	/// </summary>
	public void SetTopToBottomReturnButton(GameObject go)
	{
		if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
		{
			UIButtonKeys cameFrom = go.GetComponent<UIButtonKeys>();
			if (null != FacebookBtn && null != FacebookBtn.GetComponent<UIButtonKeys>())
			{
				FacebookBtn.GetComponent<UIButtonKeys>().selectOnDown = cameFrom;
			}
			if (null != WeldedexGamesBtn && null != WeldedexGamesBtn.GetComponent<UIButtonKeys>())
			{
				WeldedexGamesBtn.GetComponent<UIButtonKeys>().selectOnDown = cameFrom;
			}
			if (null != MoreGamesBtn && null != MoreGamesBtn.GetComponent<UIButtonKeys>())
			{
				MoreGamesBtn.GetComponent<UIButtonKeys>().selectOnDown = cameFrom;
			}
			if (null != GameCenterBtn && null != GameCenterBtn.GetComponent<UIButtonKeys>())
			{
				GameCenterBtn.GetComponent<UIButtonKeys>().selectOnDown = cameFrom;
			}
			if (null != MusicBtn && null != MusicBtn.GetComponent<UIButtonKeys>())
			{
				MusicBtn.GetComponent<UIButtonKeys>().selectOnDown = cameFrom;
			}
			if (null != SettingsBtn && null != SettingsBtn.GetComponent<UIButtonKeys>())
			{
				SettingsBtn.GetComponent<UIButtonKeys>().selectOnDown = cameFrom;
			}
			if (null != FeedbackButton && null != FeedbackButton.GetComponent<UIButtonKeys>())
			{
				FeedbackButton.GetComponent<UIButtonKeys>().selectOnDown = cameFrom;
			}
			if (null != GarageBtn && null != GarageBtn.GetComponent<UIButtonKeys>())
			{
				GarageBtn.GetComponent<UIButtonKeys>().selectOnDown = cameFrom;
			}
			_selectAfterShopBack = go;
		}
		
	}

	/// <summary>
	/// One list is shared by both popups. On show it collects the key bindings that are enabled on
	/// the listed buttons and under the garage and bet roots, then disables them. On hide it
	/// re-enables exactly those, so bindings already off beforehand stay off.
	/// </summary>
	private void PreparePopups()
	{
		var ListOfActiveBtns = new List<UIButtonKeyBinding>();
		Action<bool> popUpHandler = isShowing =>
		{
			if (isShowing)
			{
				ListOfActiveBtns.Clear();
				ListOfActiveBtns.AddRange(
					GarageBackBtn.GetComponents<UIButtonKeyBinding>()
						.Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(
					ShopBackBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(
					BackToChoiceBtn.GetComponents<UIButtonKeyBinding>()
						.Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(
					ShopBtn.GetComponents<UIButtonKeyBinding>().Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(
					GooglePlayMatchModeBackBtn.GetComponents<UIButtonKeyBinding>()
						.Where(keyB => keyB.enabled));
                ListOfActiveBtns.AddRange(
					GameCenterMatchModeBackBtn.GetComponents<UIButtonKeyBinding>()
						.Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(
					BetModeBackBtn.GetComponents<UIButtonKeyBinding>()
						.Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(
					GhostModeBackBtn.GetComponents<UIButtonKeyBinding>()
						.Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(
					MainMenuBackBtn.GetComponents<UIButtonKeyBinding>()
						.Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(
					MultiplayerModeBackBtn.GetComponents<UIButtonKeyBinding>()
						.Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(
					GarageHierarchyRoot.GetComponentsInChildren<UIButtonKeyBinding>()
						.Where(keyB => keyB.enabled));
				ListOfActiveBtns.AddRange(
					BetHierarchyRoot.GetComponentsInChildren<UIButtonKeyBinding>()
						.Where(keyB => keyB.enabled));
			}
			foreach (var keyB in ListOfActiveBtns)
			{
				keyB.enabled = !isShowing;
			}
		};
		
		PopupWindow.PopupShowChanged += popUpHandler;
		InfoWindow.PopupShowChanged += popUpHandler;
	}

	/// <summary>
	/// Outside ExpCN, offers the tutorial. Accepting hides the current sub-menu and then shows the
	/// tutorial, in that order, so the old panel is closed by its own SubMenuType.
	/// </summary>
	void SugestTutorial()
	{
		if (GameManager.Instance.GameDeployType != GameType.ExpCN)
		{
			PopupWindow.ShowLocalizedPopup(
				() => 
					{
						SwitchPrevMenu(_prevMenu, false);
						_prevMenu = MultiplayerMenuSurvival.SubMenuType.Tutorial;
						SwitchPrevMenu(_prevMenu, true);
				},
				() => { },			// do nothing
				TutorialMessage
			);
		}
	}

		/// <summary>
		/// Each race model is sent at most once, tracked by wasSend. The kill result goes as race
		/// type 1 with frags and zero time, the speed result as race type 0 with total time and
		/// zero frags. Each ranking is then filled and told to show through SendMessage.
		/// </summary>
		private void TryAddRaceResultToDB_China()
	{		
		ChinaSpeedMatchModel speed = GameManager.Instance.multiplayer.speedMatch;
			ChinaKillMatchModel kill = GameManager.Instance.multiplayer.killMatch;
		
			if (false == kill.wasSend)
		{
			RankingPosition position = new RankingPosition(kill.lastRaceTrackId,
				1, // race Type
				0f, // race time
					kill.playerResults.frags);
			
				GameManager.Instance.server.RankingServer.SendRaceResults(position);
				kill.wasSend = true;

				KillMatchRank.RaceResultFill();
				KillMatchRank.gameObject.SendMessage("ShowNowKill");
			}
			

		
			if (false == speed.wasSend)
		{
			RankingPosition position = new RankingPosition(speed.lastRaceTrackId,
				0, // race Type
				speed.playerResults.totalTime, // race time
					0);
			
				GameManager.Instance.server.RankingServer.SendRaceResults(position);
				speed.wasSend = true;

				SpeedMatchRank.RaceResultFill();
				SpeedMatchRank.gameObject.SendMessage("ShowNowSpeed");
			}
	}

    /// <summary>
    /// Scrolls only when a button gains selection, not when it loses it.
    /// </summary>
    void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        if(isSelected)
        {
            BottomButtonsGrid.gameObject.ScrollToObject(sender);
        }
    }

	/// <summary>
	/// True enables the bindings and false disables them.
	/// </summary>
	public void EnableAllStartButtons( bool isEnabled )
	{
		// An empty array leaves every binding unchanged.
		for(int i = 0; i < allStartButtons.Length; i++)
		{
			allStartButtons[ i ].enabled = isEnabled;
		}
	}

	/// <summary>
	/// Same toggle as EnableAllStartButtons, applied to allBackButtons.
	/// </summary>
	public void EnableAllBackButtons( bool isEnabled )
	{
		for(int i = 0; i < allBackButtons.Length; i++)
		{
			allBackButtons[ i ].enabled = isEnabled;
		}
	}

	/// <summary>
	/// On regaining focus, reruns the connection check and the prize check, so a new calendar day
	/// can award the daily prize without reloading. Losing focus only reruns the connection check.
	/// </summary>
	void OnApplicationFocus(bool _focus)
	{
		if(_focus)
		{
            ReactOnDisconect = true;
			GivePlayerPrizes();
		}
		else
		{
            ReactOnDisconect = true;
		}
	}

	/// <summary>
	/// Same as regaining application focus: connection check, then prize check.
	/// </summary>
	void OnFocus()
	{
        ReactOnDisconect = true;
		GivePlayerPrizes();
	}

	/// <summary>
	/// Reruns the connection check only.
	/// </summary>
	void OnFocusLost()
	{
        ReactOnDisconect = true; 
	}

	/// <summary>
	/// Reruns the connection check whether pausing or resuming.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
        ReactOnDisconect = true;
	}
}
