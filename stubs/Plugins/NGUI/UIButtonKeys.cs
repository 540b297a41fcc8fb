// Stand-in for NGUI's UIButtonKeys (NGUI UI library), as the game's copy of it: while its object
// is selected, the arrow keys move the selection to the linked buttons and Return clicks it.
using UnityEngine;

public class UIButtonKeys : MonoBehaviour
{
    public UIButtonKeys selectOnUp;
    public UIButtonKeys selectOnDown;
    public UIButtonKeys selectOnLeft;
    public UIButtonKeys selectOnRight;

    /// <summary>The game's addition: when the button becomes selected, its HUDButton hears a
    /// click (OnClick), as if it had been clicked.</summary>
    public bool notifyHUDButtonOnClickWhenSelection;

    void OnKey(KeyCode key)
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;
        switch (key)
        {
            case KeyCode.UpArrow: Select(selectOnUp); break;
            case KeyCode.DownArrow: Select(selectOnDown); break;
            case KeyCode.LeftArrow: Select(selectOnLeft); break;
            case KeyCode.RightArrow: Select(selectOnRight); break;
            case KeyCode.Return: UICamera.Click(gameObject); break;
        }
    }

    private void Select(UIButtonKeys target)
    {
        if (target != null) UICamera.selectedObject = target.gameObject;
    }

    void OnSelect(bool isSelected)
    {
        if (isSelected && notifyHUDButtonOnClickWhenSelection && enabled)
            SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
