/*
 * Steers from the HUD's on-screen turn buttons and always accelerates. Every other action also
 * comes from HUD buttons, except quick respawn, which uses the Return key. setHud shows the
 * buttons and turns off floating joysticks, and it must run before any query method because hud is
 * set only there.
 */
using UnityEngine;

public class ButtonControl : IControl {

	protected HUD hud;
	private SensitivityHandler onSensitivityEvent;
	protected float sensitivity = 1f;
	
	public void init(){
		Sensitivity = PreferencesWrapper.loadFloatPropery("ButtonControl",0.65f);
	}
	
	public float turning(){
		// A HUD value of 1.4 clamps to 1 and, at the default sensitivity of 0.65, steers at 0.65.
		return  Mathf.Clamp(hud.turning(), -1f, 1f) * sensitivity;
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
			PreferencesWrapper.savePropery("ButtonControl",value);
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
		hud.buttonShow(true);
		hud.DisableFloatingJoysticks();
	}
	
	
	public SensitivityHandler OnSensitivityEvent{
		get{
			return onSensitivityEvent;
		}
		set{
			// Adds a handler rather than replacing existing ones.
			onSensitivityEvent += value;
		}
	}
	
	public string Name{
		get{
			return "buttonControl";
		}
	}
}
