using UnityEngine;

/// <summary>
/// NGUI sends OnDrag and OnPress only to objects with a collider, so the BoxCollider is what makes
/// dragging possible.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class CameraRotator : MonoBehaviour
{
	/// <summary>
	/// Угол поворота.
	/// </summary>
	public  Vector2 VerticalAngleRange;
	
	/// <summary>
	/// Преобразование трансформации.
	/// </summary>
	public Transform TransformToRotate;
	
	/// <summary>
	/// Чуствительность вращения.
	/// </summary>
	public float VerticalSensitivity = 1f;
	public float HorizontalSensitivity = 1f;
	public bool InvertVertical = true;	
	
	private bool _isDragging=false;
	
	/// <summary>
	/// While idle, the model turns 5 degrees per second around Y; this stops while the finger or
	/// mouse is held down.
	/// </summary>
	void Update (){
		
		if(_isDragging)
			return;
		
		// The angles are read from the world rotation but written to localRotation; the two match
		// only when the parent has no rotation.
		TransformToRotate.localRotation = Quaternion.Euler(TransformToRotate.rotation.eulerAngles.x,
														   TransformToRotate.rotation.eulerAngles.y+Time.deltaTime*5,
														   TransformToRotate.rotation.eulerAngles.z);
	}
	
	void OnDrag (Vector2 delta){
		
		if(enabled && NGUITools.GetActive(gameObject))
		{
			// Only pitch is clamped. Euler angles come back in 0..360, so the pitch is taken to
			// -180..180 first: with a range such as (-10, 30) a tilt of 350 is -10.
			TransformToRotate.localRotation = Quaternion.Euler(Mathf.Clamp((TransformToRotate.rotation.eulerAngles.x + 180f) % 360f - 180f + delta.y * VerticalSensitivity * (InvertVertical?-1:1),
																	 	   VerticalAngleRange.x,
														  				   VerticalAngleRange.y),
															   TransformToRotate.rotation.eulerAngles.y + delta.x * HorizontalSensitivity,
															   TransformToRotate.rotation.eulerAngles.z);
		}
	}
	
	void OnPress (bool press)
	{
		_isDragging=press;
	}
}
