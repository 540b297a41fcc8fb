/*
 * Steers from the HUD's floating joystick and always accelerates; setHud enables that joystick on
 * the right and puts the action buttons on the right too. Other actions come from HUD buttons, and
 * quick respawn comes from the Return key. hud is set only in setHud, so that call must run before
 * any query.
 */
using UnityEngine;

public class FloatingJoyRightControl : IControl {

	protected HUD hud;
	private SensitivityHandler onSensitivityEvent;
	protected float sensitivity = 1f;
	
	public void init(){
		Sensitivity = PreferencesWrapper.loadFloatPropery("FloatingJoyRightControl",0.65f);
	}
	
	public float turning(){
		// The joystick's horizontal value is scaled without clamping, so its range decides the
		// output's range; -0.8 at 0.65 gives -0.52.
		return  hud.CurrentJoystick.Horizontal * sensitivity;
	}
	
	public bool accelerating(){
		return true;
	}
	
	public bool braking(){
		if(hud.braking()) 
			return  true;
		
		return false;
	}
	
	public bool usingNitro(){
		if(hud.usingNitro()) 
			return  true;
		
		return false;
	}
	
	public float Sensitivity{
		get{
			return sensitivity;
		} 
		set{
			sensitivity = value;
			PreferencesWrapper.savePropery("FloatingJoyRightControl",value);
			if(onSensitivityEvent != null){
				onSensitivityEvent(value);
			}
		}
	}
	
	
	public bool shield(){
		if(hud.shield()) 
			return  true;
		
		return false;
	}
	
	public bool quickRespawn(){
		if(Input.GetKeyDown(KeyCode.Return))
			return true;
		
		return false;
	}
	
	public bool usingMine(){
		if(hud.usingMine()) 
			return  true;
		
		return false;
	}
	
	public bool usingGun(){
		if(hud.usingGun()) 
			return  true;
		
		return false;
	}
	
	public bool usingRockets(){
		if(hud.usingRockets()) 
			return  true;
		
		return false;
	}
	
	public void setHud ( HUD hud){
		this.hud = hud;
		hud.buttonShow(false);
		hud.ButtonsOnRight();
		hud.EnableRightFloatingJoystick();
	}
	
	public SensitivityHandler OnSensitivityEvent{
		get{
			return onSensitivityEvent;
		}
		set{
			// Appends a handler instead of replacing the existing ones.
			onSensitivityEvent += value;
		}
	}
	
	public string Name{
		get{
			return "joyRight";
		}
	}
}
