/*
 * Serializable group of race camera offsets, distance, height, rotation timings and field of view,
 * with defaults.
 */
using UnityEngine;

[System.Serializable]
public class RaceCameraSettings {
	
	public float forwardRotation;
	public Vector3 relativeLookAt = new Vector3(1f, 1f, 4f);
	public float distance = 3.5f;
	public float height = 1.6f;
	public float cameraRotationTime =5;
	public float cameraRotationToGroundTime = 1;
	public float fov = 60;
}
