/*
 * Maps pad stick, D-pad, triggers and buttons onto ship actions, OR-ing each with the matching HUD
 * control, and always accelerates. Most buttons act only in the frame they go down. The stick, the
 * triggers, the brake button and the gun button act for as long as they are held. setHud must run
 * before the queries, since they all read hud.
 */
using UnityEngine;

/// <summary>
/// A DALLARA pad on Android, read through Dallara_Input instead of Unity's Input.
/// </summary>
public class DallaraAndroidControl : IControl {

	protected HUD hud;
	private SensitivityHandler onSensitivityEvent;
	protected float sensitivity = 1f;
	
	public void init(){
		Sensitivity = PreferencesWrapper.loadFloatPropery("PadControl",0.75f);
	}
	
	private float getDPadTurn(){
		// Button 10 takes precedence, so with both D-pad buttons held the result is -1.
		if(Dallara_Input.GetKey(KeyCode.JoystickButton10))
			return -1;
		if(Dallara_Input.GetKey(KeyCode.JoystickButton11))
			return 1;
		
		return 0;
	}
	
	
	public float turning(){
		// The D-pad term is added after the clamp, so stick 1 plus D-pad 1 at sensitivity 0.75
		// gives 0.75 + 0.75 = 1.5.
		return  Mathf.Max(Mathf.Clamp(Dallara_Input.GetAxis("Horizontal") + hud.turning(), -1f, 1f) * sensitivity + getDPadTurn() * sensitivity);
	}
	
	public bool accelerating(){
		return true;
	}
	
	public bool braking(){
		if(hud.braking() || Dallara_Input.GetAxis("Right Vertical")>0.5f || Dallara_Input.GetKey(KeyCode.JoystickButton9)) 
			return  true;
		
		return false;
	}
	
	public bool usingNitro(){
		if(hud.usingNitro() || Dallara_Input.GetAxis("Right Vertical")<-0.5f || Dallara_Input.GetKeyDown(KeyCode.JoystickButton8)) 
			return  true;
		
		return false;
	}
	
	public float Sensitivity{
		get{
			return sensitivity;
		} 
		set{
			sensitivity = value;
			PreferencesWrapper.savePropery("PadControl",value);
			if(onSensitivityEvent != null){
				onSensitivityEvent(value);
			}
		}
	}
	

	public bool shield(){
		if(hud.shield() || Dallara_Input.GetKeyDown(KeyCode.JoystickButton3) || Dallara_Input.GetKeyDown(KeyCode.JoystickButton4))
			return  true;
		return false;
	}
	
	public bool quickRespawn(){
		// Buttons 0 and 1 also fire the gun and rockets, so pressing either one respawns and fires
		// in the same frame.
		if(Dallara_Input.GetKeyDown(KeyCode.JoystickButton0) || Dallara_Input.GetKeyDown(KeyCode.JoystickButton1))
		return true;
		
		return false;
	}
	
	public bool usingMine(){
		if(hud.usingMine() || Dallara_Input.GetKeyDown(KeyCode.JoystickButton2) || Dallara_Input.GetKeyDown(KeyCode.JoystickButton5))
			return  true;
		
		return false;
	}
	
	public bool usingGun(){
		if(hud.usingGun() || Dallara_Input.GetAxis("Right Trigger") > 0.5f ||  Dallara_Input.GetKey(KeyCode.JoystickButton0))
			return  true;
		
		return false;
	}
	
	public bool usingRockets(){
		if(hud.usingRockets() || Dallara_Input.GetKeyDown(KeyCode.JoystickButton1) || Dallara_Input.GetAxis("Left Trigger") > 0.5f)
			return  true;
		
		return false;
	}
	
	public void setHud ( HUD hud){
		this.hud = hud;
		hud.buttonShow(false);
		hud.ButtonsOnCenter();
		hud.DisableFloatingJoysticks();
		}
	
	public SensitivityHandler OnSensitivityEvent{
		get{
			return onSensitivityEvent;
		}
		set{
			onSensitivityEvent += value;
		}
	}
	
	public string Name{
		get{
			return "gamepad";
		}
	}
}
