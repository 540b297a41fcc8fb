using System;
using UnityEngine;

/// <summary>
/// The game's hub, kept across scenes: deploy type, scene names and scene loading.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public GameType GameDeployType = GameType.WorldPaid;

    public string LanguageSceneName;
    public string MainMenuSceneName;
    public string MultiplayerMenuSceneName;
    public string MultiplayerLoginMenuSceneName;

    public GameObject LoadingScreenPrefab;

    [HideInInspector]
    public bool JustStarted = true;

    public event EventHandler LevelLoadingEvent;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// After the splash: the language scene until a language was chosen, else the choice scene.
    /// </summary>
    public void StartGame()
    {
        if (!PlayerPrefs.HasKey("WasLanguageSelected") || PlayerPrefs.GetInt("WasLanguageSelected") == 0)
            LoadScene(LanguageSceneName);
        else
            LoadScene(MainMenuSceneName);
    }

    public void LoadScene(string sceneName)
    {
        var handler = LevelLoadingEvent;
        if (handler != null) handler(this, EventArgs.Empty);
        Application.LoadLevel(sceneName);
    }
}
