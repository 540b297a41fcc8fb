// Stand-in for NGUI's TweenScale (NGUI UI library): tweens the object's local scale; it ends at
// once (UITweener).
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(bool atEnd)
    {
        transform.localScale = atEnd ? to : from;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        comp.Play(true);
        return comp;
    }
}
