/*
 * A three-choice dialog with Yes, No and Later buttons. Each Show variant sets the text and calls
 * Show, which saves the focused UI object and focuses Yes. It then activates Root, raises
 * PopupShowChanged(true), stores the three callbacks and subscribes the three button handlers. Any
 * button hides the dialog first, restoring the saved focus and unsubscribing all three handlers.
 * It then raises PopupShowChanged(false) and runs that button's callback if one was given. A null
 * callback only closes the dialog.
 */
using UnityEngine;
using System;

public class RatingWindow : MonoBehaviour {
    public HUDButton YesButton;
    public HUDButton NoButton;
    public HUDButton LaterButton;
    public UILabel Text;

    private Action _yesAction;
    private Action _noAction;
    private Action _laterAction;
    public GameObject Root;
    public event Action<bool> PopupShowChanged; 

    private GameObject _savedFocusedObject;

    protected virtual void OnPopupShowChanged(bool isShowing) {
        var handler = PopupShowChanged;
        if(handler != null) {
            handler(isShowing);
        }
    }

    public void ShowLocalizedPopup(Action YesAction, Action NoAction, Action LaterAction, string key) {
        Text.SetLocalizedText(key);
        Show(YesAction, NoAction, LaterAction);
    }

    public void ShowPopup(Action YesAction, Action NoAction, Action LaterAction, string text) {
        Text.text = text;
        Show(YesAction, NoAction, LaterAction);
    }

    private void Show(Action YesAction, Action NoAction, Action LaterAction) {
        SaveFocusedObject();
        UICamera.selectedObject = YesButton.gameObject;
        Root.SetActive(true);
        OnPopupShowChanged(true);
        _yesAction = YesAction;
        _noAction = NoAction;
        _laterAction = LaterAction;
        YesButton.OnButtonUp += HandleYesButtonClicked;
        NoButton.OnButtonUp += HandleNoButtonclicked;
        LaterButton.OnButtonUp += HandleLaterButtonclicked;
    }

    private void HandleYesButtonClicked() {
        Hide();
        OnPopupShowChanged(false);
        if(_yesAction != null) {
            _yesAction();
        }
    }

    private void HandleNoButtonclicked() {
        Hide();
        OnPopupShowChanged(false);
        if(_noAction != null) {
            _noAction();
        }
    }
    private void HandleLaterButtonclicked() {
        Hide();
        OnPopupShowChanged(false);
        if(_laterAction != null) {
            _laterAction();
        }
    }

    /// <summary>
    /// Calling Hide directly closes the dialog without running a callback or raising
    /// PopupShowChanged(false).
    /// </summary>
    public void Hide() {
        RestoreFocusedObject();
        YesButton.OnButtonUp -= HandleYesButtonClicked;
        NoButton.OnButtonUp -= HandleNoButtonclicked;
        LaterButton.OnButtonUp -= HandleLaterButtonclicked;
        Root.SetActive(false);
    }

    private void SaveFocusedObject() {
        _savedFocusedObject = UICamera.selectedObject;
    }

    private void RestoreFocusedObject() {
        UICamera.selectedObject = _savedFocusedObject;
    }
}
