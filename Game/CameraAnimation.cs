/*
 * Plays this object's camera animation and reports when it ends or when the player tries to skip
 * it. play() enables the camera, starts the animation and starts a polling coroutine. The
 * coroutine raises the break event while it sees input and calls stop() once the animation ends by
 * itself. stop() cancels that coroutine, disables the camera and raises the end event.
 */
using UnityEngine;
using System.Collections;

public class CameraAnimation : MonoBehaviour 
{
	public delegate void AnimationEndPlayHandler(CameraAnimation ca);
	public delegate void AnimationBreakHandler(CameraAnimation ca);
	
	public AnimationEndPlayHandler OnEndPlayAnimationEvent;
	public AnimationBreakHandler OnBreakAnimationEvent;

	/// <summary>
	/// Interrupt key picked in Awake; it stays at its default value unless the deploy type is
	/// WorldPaid and the platform is one of those listed.
	/// </summary>
	private KeyCode key;
	
	public KeyCode PcControllerInterruptKey = KeyCode.JoystickButton0;
	public KeyCode IPhoneControllerInterruptKey = KeyCode.JoystickButton14;
	public KeyCode MacControllerInterruptKey = KeyCode.JoystickButton16;
	
	void Awake()
	{
		if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				key = IPhoneControllerInterruptKey;
			}
			else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.Android)
			{
				key = PcControllerInterruptKey;
			}
			else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
			{
				key = MacControllerInterruptKey;
			}
		}
	}
	
	public void play()
	{
		camera.enabled = true;
		
		animation.Play();
		
		// Started by name so that stop() can cancel it with StopCoroutine("isAnimationPlaying").
		StartCoroutine("isAnimationPlaying");
	}
	
	public void stop()
	{
		// Stopping the coroutine first keeps it from calling stop() a second time.
		StopCoroutine("isAnimationPlaying");
		animation.Stop();
		
		camera.enabled = false;
		
		if (OnEndPlayAnimationEvent != null)
		{
			OnEndPlayAnimationEvent(this);
		}
	}
	
	/// <summary>
	/// Runs once per frame while the animation plays. The break event is raised on every frame in
	/// which input is seen, so a handler may get it several times unless it ends the animation.
	/// </summary>
	IEnumerator isAnimationPlaying()
	{
		while (animation.isPlaying)
		{
			if (Dallara_Input.touches.Length > 0 || Dallara_Input.GetMouseButton(0)
				|| Dallara_Input.GetKeyUp(key) || Dallara_Input.anyKeyDown)
			{
				if (OnBreakAnimationEvent != null)
				{
					OnBreakAnimationEvent(this);
				}
			}
			yield return null;
		}
		// Reached only when the animation finishes by itself; stop() ends this coroutine, so the
		// end event is raised once.
		stop();
	}
}
