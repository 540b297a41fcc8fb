/*
 * Makes one bet difficulty button look selected and limits which of its neighbours' gamepad
 * shoulder-button bindings stay on. Awake caches the button and its colour and scale effects, then
 * finds the JoystickButton4 binding on the left neighbour and the JoystickButton5 binding on the
 * right neighbour. SetActive switches off every binding on this object and both neighbours, then
 * turns those two back on.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class BetTypeSlot : MonoBehaviour
{
    public int DifficultyIndex;
    private UIButtonColorEx[] _buttonColors;
    private UIButtonScaleEx[] _buttonScales;
    public GameObject SelectOnLeft;
    public GameObject SelectOnRight;

    private UIButtonKeyBinding left;
    private UIButtonKeyBinding right;


    [HideInInspector]
    public HUDButton Button;
    
    void Awake()
    {
        Button = GetComponent<HUDButton>();
        _buttonColors = GetComponents<UIButtonColorEx>();
        _buttonScales = GetComponents<UIButtonScaleEx>();
        
        GetProperBindings();
    }
    
    /// <summary>
    /// Takes the first matching binding on each side; if none matches, the field stays null and
    /// SetActive skips it. SelectOnLeft and SelectOnRight must be assigned before Awake runs.
    /// </summary>
    void GetProperBindings()
    {
        //left foreach
        var keys = SelectOnLeft.GetComponents<UIButtonKeyBinding>();
        foreach (UIButtonKeyBinding key in keys)
        {
            if (key.PcController == KeyCode.JoystickButton4)
            {
                left = key;
                break;
            }
        }

        //right foreach
        keys = SelectOnRight.GetComponents<UIButtonKeyBinding>();
        { 
            foreach (UIButtonKeyBinding key in keys)
            {
                if (key.PcController == KeyCode.JoystickButton5)
                {
                    right = key;
                    break;
                }
            }
        }
    }

    private void DisableAllKeyBindings()
    {
        UIButtonKeyBinding[] keybinding = gameObject.GetComponents<UIButtonKeyBinding>();
        foreach (UIButtonKeyBinding key in keybinding)
        {
            key.enabled = false;
        }
        
        keybinding = SelectOnLeft.GetComponents<UIButtonKeyBinding>();
        foreach (UIButtonKeyBinding key in keybinding)
        {
            key.enabled = false;
        }

        keybinding = SelectOnRight.GetComponents<UIButtonKeyBinding>();
        foreach (UIButtonKeyBinding key in keybinding)
        {
            key.enabled = false;
        }
 
    }
    
    /// <summary>
    /// KeepState holds the forced hover look after the pointer leaves. Passing false clears the
    /// look but leaves the key bindings as they are.
    /// </summary>
    public void SetActive(bool active)
    {
        foreach (var uiButtonScale in _buttonScales)
        {
            uiButtonScale.KeepState = active;
            uiButtonScale.ForceHover(active);
        }

        foreach (var uiButtonColor in _buttonColors)
        {
            uiButtonColor.KeepState = active;
            uiButtonColor.ForceHover(active);
        }

        // Order matters: disabling everything first and then enabling the found left and right
        // bindings leaves only those two on.
        if (active)
        {
            DisableAllKeyBindings();
            if (right != null)
                right.enabled = active;
            if (left != null)
                left.enabled = active;
        }
    }
}
