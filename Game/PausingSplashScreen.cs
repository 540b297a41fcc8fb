using UnityEngine;

public class PausingSplashScreen : MonoBehaviour {
	public float showFor = 25;//seconds

	private GameObject lastActiveUI;
	private float isShowingFor = 0;

	public GameObject splashScreen;
	public HUDButton button;

	private HUD hud;

	void Awake() {
		//Stop the game time.
		hud = FindObjectOfType<HUD>(); 
		if (null != hud) {
			hud.ForcePause ();
		}

		//Turn off the last active camera's UI
		Debug.Log ("Awake");
		Debug.Log ("Camera count " + Camera.allCameras.Length);
		foreach (Camera c in Camera.allCameras) {
			// The first camera with an Anchor child gives the UI root to hide, found by climbing
			// to the top of its hierarchy.
			Transform anchor = c.transform.FindChild ("Anchor");
			if (null != anchor) {
				while (null != anchor.parent) {
					anchor = anchor.parent;
				}
				lastActiveUI = anchor.gameObject;
				break;
			}
		}
		if( null != lastActiveUI ) {
			lastActiveUI.SetActive (false);
		}

		//show the splash screen
		splashScreen.SetActive (true);
	}

	void OnEnable() {
		Debug.Log ("OnEnable");

		button = GetComponentInChildren<HUDButton>();
		if(null != button) {
			button.OnButtonUp += CloseSplash;
		} else {
			Debug.Log("didnt attach event");
		}
	}

	void Update() {
	}

	void OnDisable() {
		Debug.Log ("OnDisable");

		//enable back the last active camera's UI
		if( null != lastActiveUI ) {
			lastActiveUI.SetActive (true);
		}
	}

	void CloseSplash() {
		Debug.Log ("CloseSplash");
		// The shown flag is saved as soon as the splash is closed.
		PreferencesWrapper.savePropery(PadConectionActivator.PAD_SPLASH_SHOW, true);//regardless of corectness

		if(null != button) {
			// Detached before Destroy so the button holds no reference to this object.
			button.OnButtonUp -= CloseSplash;
		}

		//resume the game time
		if(null != hud) {
			hud.ForceUnpause();
		}

		Destroy(gameObject);
	}
}
