using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's hub, kept across scenes: deploy type, scene names, the modes and their models, the
/// player's data, settings, shops and scene loading.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public GameType GameDeployType = GameType.WorldPaid;
    public DeploySettings DeploySettings;
    public bool IsSimpleVersion;
    public bool ChineseShipsModel;
    public bool VeryHighQualityEnabled = true;

    public string LanguageSceneName;
    public string MainMenuSceneName;
    public string SingleplayerMenuSceneName;
    public string MultiplayerMenuSceneName;
    public string MultiplayerLoginMenuSceneName;

    public string FacebookUrl;
    public string WeldedexGamesUrl;
    public string MoreGamesAppleUrl;
    public string MoreGamesGoogleUrl;

    public GameObject LoadingScreenPrefab;

    public DummyGameMenager dummy;
    public Settings settings;
    public DemoLockManager DemoLockManager;
    public AchievementManager AchievementManager;
    public MusicPlaylist playlist;
    public MicropaymentsManager MicropaymentsManager;
    public AServer server;
    public GooglePlayManager GooglePlay;

    public SingleplayerMode singlePlayer;
    public MultiplayerMode multiplayer;
    public BenchmarkRaceModel benchmark;
    public float aiCorrectionMultiplier;

    public Track[] tracks;
    public ShipProfile[] ships;

    public TutorialManager[] TutorialManagers;

    /// <summary>
    /// The tutorial that SwitchTutorial picked from TutorialManagers.
    /// </summary>
    [NonSerialized]
    public TutorialManager TutorialManager;

    /// <summary>
    /// The model of the race that load starts, set by the model before it calls load.
    /// </summary>
    [NonSerialized]
    public AModeModel CurrentModel;

    // The hub menus register themselves here while they are open.
    [NonSerialized]
    public MainMenu mainMenu;
    [NonSerialized]
    public MultiplayerMainMenu multiMainMenu;

    // Shops are created by MicropaymentsManager.Init for the build's store plug-in.
    [NonSerialized]
    public MenuShop shop;
    [NonSerialized]
    public QuickShopModel quickShop;

    [HideInInspector]
    public bool JustStarted = true;

    public event EventHandler LevelLoadingEvent;

    /// <summary>
    /// Sets up the parts in the order their init methods need: the deploy setup and preferences
    /// first, the tracks and ships before the modes build their track components, the shops
    /// before the multiplayer mode asks for the store plug-in; the game starts in single player.
    /// </summary>
    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        DeployManager.Settings = DeploySettings;
        settings.init();
        DemoLockManager.Init();
        AchievementManager.CreateAchievements();
        AchievementManager.Init();

        foreach (Track track in tracks)
            track.init();
        foreach (PlayerShipProfile ship in dummy.player.playerShips)
            ship.init();

        MicropaymentsManager.Init();
        singlePlayer.init();
        multiplayer.init();
        benchmark.init();
        // The playlist is set up by MusicPlayer, which calls playlist.init when it starts.

        setSinglePlayerMode();
    }

    /// <summary>
    /// After the splash: the language scene until a language was chosen, else the choice scene.
    /// </summary>
    public void StartGame()
    {
        if (PreferencesWrapper.loadBoolPropery("WasLanguageSelected", false))
            LoadScene(MainMenuSceneName);
        else
            LoadScene(LanguageSceneName);
    }

    public void LoadScene(string sceneName)
    {
        var handler = LevelLoadingEvent;
        if (handler != null) handler(this, EventArgs.Empty);
        Application.LoadLevel(sceneName);
    }

    /// <summary>
    /// Loads the race scene of the current model's track.
    /// </summary>
    public void load()
    {
        LoadScene(CurrentModel.CurrentTrack.name);
    }

    /// <summary>
    /// Back to the hub of the active mode.
    /// </summary>
    public void loadMenu()
    {
        LoadScene(multiplayer.IsActive ? MultiplayerMenuSceneName : SingleplayerMenuSceneName);
    }

    /// <summary>
    /// Runs the benchmark race, which measures the frame rate and saves a quality level.
    /// </summary>
    public void LoadBenchmark()
    {
        singlePlayer.RestoreEnemies();
        CurrentModel = benchmark;
        load();
    }

    /// <summary>
    /// The player's progress and the tracks' unlocks go through the single player saver.
    /// </summary>
    public void setSinglePlayerMode()
    {
        multiplayer.IsActive = false;
        SetDataSaver(singlePlayer.saver);
    }

    /// <summary>
    /// The player's progress and the tracks' unlocks go through the multiplayer saver.
    /// </summary>
    public void setMultiPlayerMode()
    {
        multiplayer.IsActive = true;
        SetDataSaver(multiplayer.saver);
    }

    private void SetDataSaver(IDataSaver saver)
    {
        foreach (IDataComposite part in new IDataComposite[] { dummy.player }.Concat(tracks.Cast<IDataComposite>()))
            part.setDataSaver(saver);
    }

    /// <summary>
    /// Picks the tutorial that the tutorial race runs next.
    /// </summary>
    public void SwitchTutorial(string tutorialName)
    {
        TutorialManager = TutorialManagers.First(t => t.TutorialName == tutorialName);
    }
}
