// Stand-in for NGUI's UIButtonTween (NGUI UI library): a click plays the target's tweens of its
// tween group (they end at once, UITweener) in the Inspector's direction. An inactive target is
// left alone unless ifDisabledOnPlay is EnableThenPlay, and the target is switched off when its
// tweens have ended in the direction that disableWhenFinished names (at once when it has none),
// as NGUI's scenes open and close their windows.
using AnimationOrTween;
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup = 0;
    public Direction playDirection = Direction.Forward;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;

    void OnClick()
    {
        if (enabled) Play(true);
    }

    public void Play(bool forward)
    {
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        if (!NGUITools.GetActive(go))
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
            NGUITools.SetActive(go, true);
        }
        if (playDirection == Direction.Reverse) forward = !forward;
        mTweens = System.Array.FindAll(go.GetComponents<UITweener>(), tw => tw.tweenGroup == tweenGroup);
        foreach (UITweener tw in mTweens) tw.Play(forward);
        if (mTweens.Length == 0 ? disableWhenFinished != DisableCondition.DoNotDisable
                                : (int)disableWhenFinished == (forward ? 1 : -1))
        {
            mDisable = go;
            if (mTweens.Length == 0) Update();
        }
    }

    private UITweener[] mTweens;
    private GameObject mDisable;

    /// <summary>Switches the target off once its tweens have ended.</summary>
    void Update()
    {
        if (mDisable == null) return;
        foreach (UITweener tw in mTweens)
            if (tw.enabled) return;
        NGUITools.SetActive(mDisable, false);
        mDisable = null;
    }
}

namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Forward = 1
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay
    }

    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0
    }
}
