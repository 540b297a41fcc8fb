/*
 * Button scale that can hold its look: while KeepState is on, hover and press input is only
 * recorded in IsHover and IsPressed. WasHovered and WasPressed track what was last passed to the
 * base, and changing KeepState replays any difference.
 */
using UnityEngine;
public class UIButtonScaleEx : UIButtonScale
{
    protected bool keepState = false;
    protected bool IsHover = false;
    protected bool IsPressed = false;
    protected bool WasHovered = false;
    protected bool WasPressed = false;
    public bool KeepState
    {
        get
        {
            return keepState;
        }
        set
        {
            keepState = value;
            // Either setting replays pending input; for example, if the pointer left while the
            // state was held, IsHover is false and WasHovered is true, so ForceHover(false)
            // applies the exit now.
            if (WasHovered != IsHover) ForceHover(IsHover);
            if (IsPressed != WasPressed) ForcePress(IsPressed);
        }
    }

    protected override void OnHover(bool isOver)
    {
        // Input is recorded before the keepState check, so nothing is lost while the state is
        // held.
        IsHover = isOver;
        if (!keepState)
        {
            WasHovered = isOver;
            base.OnHover(isOver);
        }
    }


    protected override void OnPress(bool isPressed)
    {
        IsPressed = isPressed;
        if (!keepState)
        {
            WasPressed = isPressed;
            base.OnPress(isPressed);
        }

    }

    public void ForceHover(bool isOver)
    {
        var previousKeepState = keepState;
        keepState = false;
        OnHover(isOver);
        keepState = previousKeepState;
    }


    public void ForcePress(bool isPressed)
    {
        // Clears keepState for the one call so that OnPress updates WasPressed and the base scale,
        // then restores the previous setting.
        var previousKeepState = keepState;
        keepState = false;
        OnPress(isPressed);
        keepState = previousKeepState;
    }
}
