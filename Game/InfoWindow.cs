using System;
using UnityEngine;

/// <summary>
/// One shared popup with a single OK button; the focus held before it opened is given back when it
/// closes.
/// </summary>
public class InfoWindow : MonoBehaviour
{
	public HUDButton OkButton;
	public UILabel Text;
    public event Action<bool> PopupShowChanged;	
    public GameObject Root;

	private Action _okAction;

	private GameObject _savedFocusedObject;

	protected virtual void OnPopupShowChanged(bool isShowing)
    {
        Action<bool> handler = PopupShowChanged;
        if (handler != null) handler(isShowing);
    }

    public void ShowLocalizedPopup(Action okAction, string text, string buttonTextKey, params object[] pars)
    {
        Text.SetLocalizedText(text, pars);

        //ustawienie nazwy dla przycisku
        OkButton.label.SetLocalizedText(buttonTextKey);
        Show(okAction);
    }

	public void ShowLocalizedPopup(Action okAction, string text, string buttonTextKey)
	{
		Text.SetLocalizedText(text);
		

		//ustawienie nazwy dla przycisku
		OkButton.label.SetLocalizedText(buttonTextKey);
		Show(okAction);
	}
	
	public void ShowPopup(Action okAction, string text, string buttonText = "OK")
	{
		Text.text = text;
		//ustawienie nazwy dla przycisku
		OkButton.setText(buttonText);
		Show(okAction);
		UICamera.selectedObject = OkButton.gameObject;
	}

	/// <summary>
	/// Focus is saved before it moves to OK so Hide can give it back; a Show while open keeps the
	/// focus saved first.
	/// </summary>
	public void Show(Action okAction)
	{
		if (!Root.activeSelf)
			SaveFocusedObject();
		UICamera.selectedObject = OkButton.gameObject;

		Root.SetActive(true);
        _okAction = okAction;
		// Subscribed once while shown and removed in Hide.
		OkButton.OnButtonUp -= HandleOkButtonClicked;
		OkButton.OnButtonUp += HandleOkButtonClicked;		
	}

	private void HandleOkButtonClicked()
	{
        // Hide runs before the OK action, so an action that opens the popup again keeps its new
        // subscription and focus.
        Hide();

		if (null != _okAction)
			_okAction();
	}

	public void Hide()
	{
		RestoreFocusedObject();
		
		OkButton.OnButtonUp -= HandleOkButtonClicked;
		Root.SetActive(false);
	}
	
	private void SaveFocusedObject()
	{
		_savedFocusedObject = UICamera.selectedObject;
	}
	
	private void RestoreFocusedObject()
	{
   		// stan sprzed wywolania okna
		UICamera.selectedObject = _savedFocusedObject;
	}
}
