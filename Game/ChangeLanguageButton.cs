/*
 * Switches to the language at LanguageIndex on button release, then reloads the current scene so
 * its texts are shown in that language.
 */
using UnityEngine;

public class ChangeLanguageButton : MonoBehaviour
{
    public HUDButton Button;

    public int LanguageIndex;

	void Start ()
	{

	    Button.OnButtonUp += () =>
	    {
	        LanguageManager.Instance.changeLanguage(LanguageIndex);

            GameManager.Instance.LoadScene(Application.loadedLevelName);
	    };
	}
}
