/*
 * A chase camera for the main camera. Each LateUpdate it places the camera at this transform's
 * position plus an offset eased toward relativePosition behind and above it. It aims the camera at
 * relativeLookAt in local space, with an up vector eased toward this transform's up.
 */
using UnityEngine;
public class OldCamera:MonoBehaviour
{
	public Vector3 relativeLookAt = new Vector3(0, 1f, 4f);
	public Vector3 relativePosition = new Vector3(0, 1.6f, 3.5f);

	public float cameraRotationTime = 5;
	public float cameraRotationToGroundTime = 3;
	
	Vector3 cameraUp = Vector3.zero;
	Vector3 lookAtCam = Vector3.zero;
	Vector3 direction;
	Transform cam;
	
	void Awake()
	{
		useGUILayout = false;
		direction = -transform.forward * relativePosition.z + transform.up * relativePosition.y;
		cameraUp = Vector3.up;
		cam = Camera.mainCamera.transform;
	}
	
	void LateUpdate ()
	{
		// The lerp factor is rate times deltaTime, so with cameraRotationTime 5 at 60 fps the
		// offset closes about 8% of the gap each frame.
		direction = Vector3.Lerp(direction,-transform.forward * relativePosition.z + transform.up * relativePosition.y, cameraRotationTime * Time.deltaTime);
		
		cam.position = transform.position + direction;
		
		cameraUp = Vector3.Lerp(cameraUp, transform.up, cameraRotationToGroundTime * Time.deltaTime);
		lookAtCam = transform.TransformPoint(relativeLookAt);
		
		cam.LookAt(lookAtCam,cameraUp);
		
	}
}
