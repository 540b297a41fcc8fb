/*
 * Raises ClosePanel when the close button is released. Outside the keyboard control scheme, it
 * also raises it when joystick button 0, 14 or 16 is pressed. Close only runs the given callback.
 */
using UnityEngine;
using System;

public class TutorialDescriptionPanel : MonoBehaviour
{
    public HUDButton CloseButton;

    public event EventHandler ClosePanel;

    protected virtual void OnClosePanel(EventArgs e)
    {
        EventHandler handler = ClosePanel;
        if (handler != null) handler(this, e);
    }

    void Awake()
    {
        CloseButton.OnButtonUp += HandleCloseButtonClicked;
    }

    void Update()
    {
        // While keyboard control is active, only the close button can close the panel.
        if(GameManager.Instance.settings.CurrentControlScheme is KeyboardControl)
            return;

        if(Dallara_Input.GetKeyDown(KeyCode.JoystickButton0) || Dallara_Input.GetKeyDown(KeyCode.JoystickButton16) || Dallara_Input.GetKeyDown(KeyCode.JoystickButton14))
        {
            OnClosePanel(new EventArgs());
        }
    }

    private void HandleCloseButtonClicked()
    {
        OnClosePanel(new EventArgs());
    }

    public void Close(Action callback)
    {
        if (callback != null) callback();
    }

}
