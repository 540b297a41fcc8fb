/*
 * Watches whether this object is the UI's selected object. On the configured focus change, it
 * plays the tween forward and invokes the button's release handler.
 */
using UnityEngine;

public class TriggerTweenOnFocus : MonoBehaviour {

	public UIButtonTween targetButtonTween;
	public HUDButton button;
	public bool playOnFocusGain;
	public bool playOnFocusLost = true;
	private bool hadFocusLastFrame;

	// Use this for initialization
	void Start () {

		// Seeding from the current selection keeps an object already selected at start from
		// counting as a focus gain.
		hadFocusLastFrame = gameObject == UICamera.selectedObject;
	}
	
	// Update is called once per frame
	void Update () {
	
		var hasFocusThisFrame = gameObject == UICamera.selectedObject;

		if(playOnFocusLost && hadFocusLastFrame && !hasFocusThisFrame)
		{
			if(null != targetButtonTween)
				targetButtonTween.Play(true);

			if(null != button)
				button.OnButtonUp();
		}
		else if(playOnFocusGain && !hadFocusLastFrame && hasFocusThisFrame)
		{
			if(null != targetButtonTween)
				targetButtonTween.Play(true);
			
			if(null != button)
				button.OnButtonUp();
		}

		hadFocusLastFrame = hasFocusThisFrame;
	}
}
