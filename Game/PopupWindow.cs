/*
 * A yes/no dialog. Each Show variant sets the text and calls Show, which saves the focused UI
 * object and focuses Yes. It then activates Root, raises PopupShowChanged(true), stores both
 * callbacks and subscribes the button handlers. Either button first hides the dialog, restoring
 * focus and unsubscribing, then raises PopupShowChanged(false) and runs its stored callback if one
 * was given. Because hiding comes first, a callback that opens the dialog again gets freshly
 * subscribed handlers.
 */
using UnityEngine;
using System;

public class PopupWindow : MonoBehaviour {
    public HUDButton YesButton;
    public HUDButton NoButton;
    public UILabel Text;

    private Action _yesAction;
    private Action _noAction;
    public GameObject Root;
    public event Action<bool> PopupShowChanged; 

    private GameObject _savedFocusedObject;

    /// <summary>
    /// Copying the event to a local before the null check keeps the check and the call on the same
    /// delegate.
    /// </summary>
    protected virtual void OnPopupShowChanged(bool isShowing) {
        var handler = PopupShowChanged;
        if(handler != null) {
            handler(isShowing);
        }
    }

    public void ShowLocalizedPopup(Action YesAction, Action NoAction, string key, params object[] pars) {
        Text.SetLocalizedText(key, pars);
        Show(YesAction, NoAction);
    }

    public void ShowLocalizedPopup(Action YesAction, Action NoAction, string key) {
        Text.SetLocalizedText(key);
        Show(YesAction, NoAction);
    }

    /// <summary>
    /// The No focus is set after Show, overriding Show's default focus on Yes.
    /// </summary>
    public void ShowLocalizedPopup(Action YesAction, Action NoAction, string key, bool selectNo) {
        Text.SetLocalizedText(key);
        Show(YesAction, NoAction);
        if(selectNo) {
            UICamera.selectedObject = NoButton.gameObject;
        }
    }

    public void ShowPopup(Action YesAction, Action NoAction, string text) {
        Text.text = text;
        Show(YesAction, NoAction);
    }

    private void Show(Action YesAction, Action NoAction) {
        SaveFocusedObject();
        UICamera.selectedObject = YesButton.gameObject;
        Root.SetActive(true);
        OnPopupShowChanged(true);
        _yesAction = YesAction;
        _noAction = NoAction;
        YesButton.OnButtonUp += HandleYesButtonClicked;
        NoButton.OnButtonUp += HandleNoButtonclicked;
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

    /// <summary>
    /// Calling Hide directly closes the dialog without running a callback or raising
    /// PopupShowChanged(false).
    /// </summary>
    public void Hide() {
        RestoreFocusedObject();
        YesButton.OnButtonUp -= HandleYesButtonClicked;
        NoButton.OnButtonUp -= HandleNoButtonclicked;
        Root.SetActive(false);
    }

    private void SaveFocusedObject() {
        _savedFocusedObject = UICamera.selectedObject;
    }

    private void RestoreFocusedObject() {
        UICamera.selectedObject = _savedFocusedObject;
    }
}
