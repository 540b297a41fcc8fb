// Stand-in for NGUI's UIButtonTween (NGUI UI library): a click plays the target's tweens of its
// tween group (they end at once, UITweener). An inactive target is left alone, as by NGUI's
// default.
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup = 0;

    void OnClick()
    {
        if (enabled) Play(true);
    }

    public void Play(bool forward)
    {
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        if (!NGUITools.GetActive(go)) return;
        foreach (UITweener tw in go.GetComponents<UITweener>())
            if (tw.tweenGroup == tweenGroup) tw.Play(forward);
    }
}
