/*
 * Button colour that can hold its look: while KeepState is on, hover and press events are recorded
 * in IsHover and IsPressed but not applied. WasHovered and WasPressed hold the last applied state,
 * and changing KeepState replays whatever differs.
 */
using UnityEngine;
public class UIButtonColorEx : UIButtonColor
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
            // Runs for either value of KeepState; for example, a press that arrived while the
            // state was held leaves IsPressed true and WasPressed false, so ForcePress(true)
            // applies it now.
            if (WasHovered != IsHover) ForceHover(IsHover);
            if (IsPressed != WasPressed) ForcePress(IsPressed);
        }
    }

    public override void OnHover(bool isOver)
    {
        // The latest input is recorded even while the state is held, so it can be replayed later.
        IsHover = isOver;
        if (!keepState)
        {
            WasHovered = isOver;
            base.OnHover(isOver);
        }
    }


    public override void OnPress(bool isPressed)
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
        // Clears keepState for this one call so that OnHover reaches the base and updates
        // WasHovered, then restores the caller's setting.
        var previousKeepState = keepState;
        keepState = false;
        OnHover(isOver);
        keepState = previousKeepState;
    }


    public void ForcePress(bool isPressed)
    {
        var previousKeepState = keepState;
        keepState = false;
        OnPress(isPressed);
        keepState = previousKeepState;
    }
}
