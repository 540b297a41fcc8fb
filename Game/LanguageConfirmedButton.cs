/*
 * Asks for confirmation before applying the language held by the scene's ChooseLanguageMenu. On
 * confirm it changes language, stores WasLanguageSelected as true and starts the game. The popup
 * and menu are looked up in Start.
 */
using UnityEngine;

public class LanguageConfirmedButton : MonoBehaviour {
	
	PopupWindow popup;
	ChooseLanguageMenu parent;
	
	public string PopupTextKey = string.Empty;
	public string DefaultPopupText = "Are you sure ?";
	
	
	void Start () {
		popup = FindObjectOfType<PopupWindow>();
		parent = FindObjectOfType<ChooseLanguageMenu>();
	}
	
	void OnClick(){
		// An empty key shows DefaultPopupText as given, and a set key is shown localized.
		if (string.IsNullOrEmpty(PopupTextKey)){
			popup.ShowPopup(ConfirmAction,CancelAcion, DefaultPopupText);
		} else {
			popup.ShowLocalizedPopup (ConfirmAction, CancelAcion, PopupTextKey);
		}
	}
	
	void ConfirmAction(){
		LanguageManager.Instance.changeLanguage(parent.chosenLanguage);
		PreferencesWrapper.savePropery ("WasLanguageSelected",true);
		GameManager.Instance.StartGame();
	}
	
	void CancelAcion(){
		Debug.Log ("Cancelled");
	}
	
}
