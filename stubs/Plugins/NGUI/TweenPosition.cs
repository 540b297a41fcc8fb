// Stand-in for NGUI's TweenPosition (NGUI UI library): tweens the object's local position; it
// ends at once (UITweener).
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(bool atEnd)
    {
        transform.localPosition = atEnd ? to : from;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        comp.Play(true);
        return comp;
    }
}
