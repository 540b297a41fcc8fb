/*
 * Marker for one enemy ship that scales in and out with 0.1-second tweens, follows the ship
 * horizontally on screen and shows its distance to the player. showed becomes true only when the
 * grow tween finishes, and false when the shrink finishes, which also deactivates the object.
 */
using UnityEngine;

public class NearEnemyInfo : MonoBehaviour {
	[HideInInspector]
	public Ship ShipOwner;
	[HideInInspector]
	public Transform Controller;

	public UILabel ShipNameLabel;
	public UILabel DistanceLabel;

	[HideInInspector]
	public bool showed = false;

	public float DistanceRecalculation;
	[HideInInspector]
	public float DistanceToPlayer;

	public void Show() {
		transform.localScale = Vector3.one;
		gameObject.SetActive(true);
		TweenScale ts = TweenScale.Begin(gameObject, 0.1f, Vector3.one);
		ts.onFinished += delegate(UITweener t) {
			showed = true;
		};
	}

	public void Hide() {
		TweenScale ts = TweenScale.Begin(gameObject, 0.1f, Vector3.zero);
		ts.onFinished += delegate(UITweener t) {
			gameObject.SetActive(false);
			showed = false;
		};
	}

	void Update() {
		if(!ShipOwner) {
			return;
		}

		var localPos = transform.localPosition;

		var screenPos = RaceCamera.SceneMainCamera.WorldToScreenPoint(ShipOwner.transform.position);
		screenPos = UICamera.currentCamera.ScreenToWorldPoint(screenPos);

		screenPos = Controller.InverseTransformPoint(screenPos);
		// The ship is projected from the race camera to screen space, then into UI world space and
		// the controller's local space. x is negated and y is left unchanged.
		localPos.x = -screenPos.x;
		transform.localPosition = localPos;
	}

	public void CalculateDistance(Vector3 playerPos) {
		DistanceToPlayer = Vector3.Distance(ShipOwner.transform.position, playerPos);
		// DistanceRecalculation scales world units for display. With a factor of 1, 1234.6 units
		// shows rounded by N0, for example as 1,235.
		DistanceLabel.text = string.Format("{0}", (DistanceToPlayer * DistanceRecalculation).ToString("N0"));
	}
}
