/*
 * Steers a ship from the device's sideways tilt while always accelerating, and takes brake, nitro,
 * shield and weapon actions from HUD buttons. setHud must run before the query methods, because
 * hud is assigned only there. init loads the saved sensitivity through the property setter, which
 * saves it again and notifies handlers.
 */
using UnityEngine;

public class AccelerometerControl : IControl {

	private SensitivityHandler onSensitivityEvent;

	protected float sensitivity = 1f;
	protected HUD hud;
	
	private const float SENSITIVITY_MULTIP = 2f;
	
	public void init(){
		Sensitivity = PreferencesWrapper.loadFloatPropery("AccelerometerControl",0.65f);
	}
	
	public float turning(){
		// The orientation factor is 1 in either branch, so a tilt of 0.5 at sensitivity 0.65 gives
		// 0.5 * 0.65 * 2 = 0.65.
		return (Screen.orientation == ScreenOrientation.LandscapeLeft ? 1 : 1) * Input.acceleration.x * sensitivity * SENSITIVITY_MULTIP;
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
			PreferencesWrapper.savePropery("AccelerometerControl",value);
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
		hud.ButtonsOnCenter();
		hud.DisableFloatingJoysticks();
		}
	
	public SensitivityHandler OnSensitivityEvent{
		get{
			return onSensitivityEvent;
		}
		set{
			// Assigning adds a handler rather than replacing the current ones.
			onSensitivityEvent += value;
		}
	}
	
	public string Name{
		get{
			return "accelerometer";
		}
	}
}
