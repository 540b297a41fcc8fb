/*
 * Maps pad axes and buttons onto ship actions, each OR-ed with the matching HUD control, and
 * always accelerates. The right vertical axis works in the opposite sense to the Android pad
 * scheme: below -0.5 brakes and above 0.5 fires nitro. Sensitivity is saved under its own key,
 * separate from the Android pad's. setHud must run before the queries.
 */
using UnityEngine;

/// <summary>
/// A DALLARA pad read through Unity's Input. The stick, D-pad and HUD turn values are added together.
/// </summary>
public class MobaIOsControllerControl : IControl {

	protected HUD hud;
	private SensitivityHandler onSensitivityEvent;
	protected float sensitivity = 1f;
	
	public void init(){
		Sensitivity = PreferencesWrapper.loadFloatPropery("MobaIOsPadControl",0.75f);
	}
	
	public float turning(){
		// Stick 0.8 plus D-pad 1 sums to 1.8, which clamps to 1 and gives 0.75 at the default
		// sensitivity.
		return  Mathf.Clamp(Input.GetAxis("Horizontal") + Input.GetAxis("Dallara D-Pad Horizontal") + hud.turning(), -1f, 1f) * sensitivity;
	}
	
	public bool accelerating(){
		return true;
	}
	
	public bool braking(){
		if(hud.braking() || Input.GetAxis("Right Vertical Dallara")<-0.5f || Input.GetKey(KeyCode.JoystickButton6)) 
			return  true;
		
		return false;
	}
	
	public bool usingNitro(){
		if(hud.usingNitro() || Input.GetAxis("Right Vertical Dallara")>0.5f || Input.GetKey(KeyCode.JoystickButton4)) 
			return  true;
		
		return false;
	}
	
	public float Sensitivity{
		get{
			return sensitivity;
		} 
		set{
			sensitivity = value;
			PreferencesWrapper.savePropery("MobaIOsPadControl",value);
			if(onSensitivityEvent != null){
				onSensitivityEvent(value);
			}
		}
	}
	

	public bool shield(){
		// Button 8 counts only in its press frame, while button 12 counts for as long as it is
		// held; the mine and rocket checks pair their buttons the same way.
		if(hud.shield() || Input.GetKeyDown(KeyCode.JoystickButton8) || Input.GetKey(KeyCode.JoystickButton12))
			return  true;
		return false;
	}
	
	public bool quickRespawn(){
		// Any of buttons 0 to 3 respawns, but only in the frame it goes down.
		if(Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.JoystickButton1) 
	 		|| Input.GetKeyDown(KeyCode.JoystickButton2) || Input.GetKeyDown(KeyCode.JoystickButton3))
		return true;
		
		return false;
	}
	
	public bool usingMine(){
		if(hud.usingMine() || Input.GetKeyDown(KeyCode.JoystickButton9) || Input.GetKey(KeyCode.JoystickButton15))
			return  true;
		
		return false;
	}
	
	public bool usingGun(){
		if(hud.usingGun() || Input.GetKey(KeyCode.JoystickButton11) || Input.GetKey(KeyCode.JoystickButton14))
			return  true;
		
		return false;
	}
	
	public bool usingRockets(){
		if(hud.usingRockets() || Input.GetKeyDown(KeyCode.JoystickButton10) || Input.GetKey(KeyCode.JoystickButton13))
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
