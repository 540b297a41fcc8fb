// Stand-in for NGUI's UIFilledSprite (NGUI UI library): a sprite drawn filled up to a fraction,
// which it keeps (0 to 1).
using UnityEngine;

public class UIFilledSprite : UISprite
{
    [SerializeField] private float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
