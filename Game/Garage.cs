/*
 * On a macOS player or in the macOS editor, switches off gcamera's DepthOfFieldScatter component
 * if it has one.
 */
using UnityEngine;

public class Garage : MonoBehaviour {
    public GameObject[] ShipModels;
    public Transform TransformToRotate;

    public Camera gcamera;

	// Use this for initialization
	void Start () {
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor) {
            DepthOfFieldScatter dofScatter = gcamera.GetComponent<DepthOfFieldScatter>();
            if(dofScatter != null)
                dofScatter.enabled = false;
        }
	}
}
