/*
 * Sets a filled sprite's fill amount from a value and can make the sprite pulse by ping-ponging
 * its alpha.
 */
using UnityEngine;

public class HUDBar : MonoBehaviour {

	protected UIFilledSprite sprite;
	private TweenAlpha _alphaTweener = null;
	public float MaxValue = 100f;

	private void Awake() {
		sprite = GetComponent<UIFilledSprite>();
	}

	public void setBarValue( int barValue ) {
		// MaxValue is a float, so the division is not truncated: 50 with the default 100 gives a
		// fill of 0.5.
		setBarValue( barValue / MaxValue );
	}

	public void setBarValue( float barValue ) {
		sprite.fillAmount = barValue;
	}

	public void StartFlashing() {
		if (sprite == null) return;

		sprite.alpha = 1;
		// Fades alpha toward 0 over 0.075 seconds. PingPong then bounces it between 1 and 0 until
		// StopFlashing disables the tween.
		_alphaTweener = TweenAlpha.Begin(sprite.gameObject, 0.075f, 0f);
		_alphaTweener.style = UITweener.Style.PingPong;
	}

	public void StopFlashing() {
		if (_alphaTweener == null || sprite == null) return;

		_alphaTweener.enabled = false;
		sprite.alpha = 1;
	}
}
