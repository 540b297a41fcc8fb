/*
 * Silences sound and vibration while the language menu is up; in the World build it also records a
 * language as already chosen and starts the game at once.
 */
using UnityEngine;

public class ChooseLanguageMenu : MonoBehaviour
{
    public int chosenLanguage;

    void Awake()
    {
        GameManager.Instance.settings.IsSoundTemporaryMuted = true;
        GameManager.Instance.settings.IsVibrationTeporaryOff = true;
        
        if(GameManager.Instance.GameDeployType == GameType.World)
        {
            PreferencesWrapper.savePropery("WasLanguageSelected", true);
            GameManager.Instance.StartGame();	
        }
    }

    // Use this for initialization
    void Start()
    {
    }
}
