// Stand-in for NGUI's UIButtonScale (NGUI UI library), as the game's copy of it (OnHover and
// OnPress can be overridden): scales the target while the button is hovered or pressed, and back
// when it is let go. The scale changes at once.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

    private Vector3 mScale;
    private bool mStarted;
    private bool mHovered;

    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        if (tweenTarget == null) tweenTarget = transform;
        mScale = tweenTarget.localScale;
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (enabled) SetScale(isPressed ? pressed : (mHovered ? hover : Vector3.one));
    }

    protected virtual void OnHover(bool isOver)
    {
        if (!enabled) return;
        mHovered = isOver;
        SetScale(isOver ? hover : Vector3.one);
    }

    private void SetScale(Vector3 factor)
    {
        Start();
        tweenTarget.localScale = Vector3.Scale(mScale, factor);
    }
}
