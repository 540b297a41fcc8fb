// Stand-in for NGUI's UIButtonColor (NGUI UI library): colours the target's widget while the
// button is hovered or pressed, and back when it is let go. The colour changes at once.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
    public Color pressed = Color.grey;

    private Color mColor;
    private bool mStarted;
    private bool mHovered;

    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget widget = tweenTarget.GetComponent<UIWidget>();
        mColor = widget != null ? widget.color : new Color(1, 1, 1, 1);
    }

    public virtual void OnPress(bool isPressed)
    {
        if (enabled) SetColor(isPressed ? pressed : (mHovered ? hover : mColor));
    }

    public virtual void OnHover(bool isOver)
    {
        if (!enabled) return;
        mHovered = isOver;
        SetColor(isOver ? hover : mColor);
    }

    private void SetColor(Color c)
    {
        Start();
        UIWidget widget = tweenTarget.GetComponent<UIWidget>();
        if (widget != null) widget.color = c;
    }
}
