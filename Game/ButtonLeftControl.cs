/*
 * Steers and acts like the centered button scheme, but setHud places the HUD buttons on the left.
 * Sensitivity is stored under its own preference key, so this layout keeps a value separate from
 * the other schemes. hud is set only in setHud, which must run before the query methods.
 */
using UnityEngine;

public class ButtonLeftControl : IControl {
	protected HUD hud;
	private SensitivityHandler onSensitivityEvent;
	protected float sensitivity = 1f;
	
	public void init(){
		Sensitivity = PreferencesWrapper.loadFloatPropery("ButtonLeftControl",0.65f);
	}
	
	public float turning(){
		// The HUD turn value is limited to -1..1 before scaling, so the result stays within plus
		// or minus sensitivity.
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
			PreferencesWrapper.savePropery("ButtonLeftControl",value);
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
		hud.ButtonsOnLeft();
		hud.DisableFloatingJoysticks();
	}
	
	public SensitivityHandler OnSensitivityEvent{
		get{
			return onSensitivityEvent;
		}
		set{
			// Assigning appends a handler; earlier handlers stay subscribed.
			onSensitivityEvent += value;
		}
	}
	
	public string Name{
		get{
			return "buttonLeftControl";
		}
	}
}
