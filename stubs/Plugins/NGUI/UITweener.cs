// Stand-in for NGUI's UITweener (NGUI UI library): the base of the tweens. A tween ends at once:
// Play puts its end value in place (the "to" value forward, the "from" value in reverse), and its
// next Update tells of the finish (onFinished), so that handlers added right after Begin or Play
// hear of it too. A PingPong tween stays at the value and runs until it is disabled.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        PingPong
    }

    public delegate void OnFinished(UITweener tween);

    public OnFinished onFinished;
    public Style style = Style.Once;
    public int tweenGroup = 0;

    private bool forward = true;

    /// <summary>Puts the tweened value at its end (true) or its start (false).</summary>
    protected abstract void Sample(bool atEnd);

    public void Play(bool forward)
    {
        this.forward = forward;
        Sample(forward);
        enabled = true;
    }

    void Update()
    {
        Sample(forward);
        if (style != Style.Once) return;
        enabled = false;
        if (onFinished != null) onFinished(this);
    }

    /// <summary>The tween of that type on the object (added if missing), reset to play once with
    /// no handler.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.style = Style.Once;
        comp.onFinished = null;
        return comp;
    }
}
