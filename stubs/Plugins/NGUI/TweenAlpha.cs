// Stand-in for NGUI's TweenAlpha (NGUI UI library): tweens the alpha of the widget on its object;
// it ends at once (UITweener).
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(bool atEnd)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = atEnd ? to : from;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        UIWidget widget = go.GetComponent<UIWidget>();
        comp.from = widget != null ? widget.alpha : 1f;
        comp.to = alpha;
        comp.Play(true);
        return comp;
    }
}
