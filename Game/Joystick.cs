/*
 * Horizontal on-screen joystick. A press places the knob sprite at a fixed screen spot and resets
 * Horizontal, and drags accumulate into Horizontal within -1 to 1 while moving the knob inside a
 * clamped strip. Awake derives the range fractions and Start derives the centre offset from the
 * object's scale. IsLeft mirrors the layout for the right side of the screen.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Joystick : MonoBehaviour {

	public UISprite JoystickSprite;
	public float verticalSpritePosition = 0.2f;

	public float HorizontalJoystickRange = 0.334f;

	public bool IsLeft;

	private float inversedHorizontalJoystickRange;
	private float joystickCenter;
	private float inversedJoystickCenter;
	private float halfHorizontalRange;

	public float Horizontal{
		get;
		protected set;
	}

	private float Sensitivity;

	private float horizontalCenter;
	private float offset;

	public void Awake() {
		// With the default range of 0.334, the half range and the centre are both 0.167 of the
		// screen width, and the right-hand centre is 0.833.
		halfHorizontalRange = HorizontalJoystickRange * 0.5f;
		inversedHorizontalJoystickRange = 1f - HorizontalJoystickRange;
		joystickCenter = HorizontalJoystickRange * 0.5f;
		inversedJoystickCenter = 1f - joystickCenter;
	}

	public void Start() {
		offset = IsLeft ? transform.localScale.x * joystickCenter : -transform.localScale.x * joystickCenter;
		horizontalCenter = transform.localPosition.x + offset;
	}

	private void OnDrag(Vector2 delta) {
		// On a 1000 px wide screen with the defaults, a drag of 167 px in delta.x adds 1 before
		// the clamp.
		Horizontal += delta.x / (Screen.width * halfHorizontalRange);
		Horizontal = Mathf.Clamp(Horizontal, -1, 1);
		
		var newPos = JoystickSprite.transform.position;
		newPos = transform.parent.InverseTransformPoint(newPos);

		// The knob x in parent space stays between 0 and scale.x times the range for the left
		// variant, or within the mirrored negative interval for the right.
		newPos.x = Mathf.Clamp(newPos.x + delta.x, IsLeft ? 0 : -transform.localScale.x * HorizontalJoystickRange, IsLeft ? transform.localScale.x * HorizontalJoystickRange : 0);

		var newWorldPos = transform.parent.TransformPoint(newPos);
		JoystickSprite.transform.position = newWorldPos;
		// Zeroes local z after placing the knob in world space, keeping it in the UI plane.
		JoystickSprite.transform.localPosition = new Vector3(JoystickSprite.transform.localPosition.x, JoystickSprite.transform.localPosition.y, 0);
	}

	private void OnPress(bool press) {

		var screenPoint = UICamera.lastTouchPosition;
		// The knob is placed at the centre fraction across the screen and verticalSpritePosition
		// up, on both press and release. Only its visibility follows the press.
		screenPoint.x = Screen.width * (IsLeft ? joystickCenter : inversedJoystickCenter);
		screenPoint.y = Screen.height * verticalSpritePosition;
		var spriteWorldPos = (Vector2)UICamera.currentCamera.ScreenToWorldPoint(screenPoint);
		JoystickSprite.transform.position = spriteWorldPos;
		JoystickSprite.transform.localPosition = new Vector3(JoystickSprite.transform.localPosition.x, JoystickSprite.transform.localPosition.y, 0);
		JoystickSprite.gameObject.SetActive(press);
		Horizontal = 0;
	}

	private float GetHorizontal(Vector3 currentPos) {

		currentPos = transform.parent.InverseTransformPoint(currentPos);
		return Mathf.Clamp((currentPos.x - horizontalCenter) / Mathf.Abs(offset), -1, 1f);
	}
}
