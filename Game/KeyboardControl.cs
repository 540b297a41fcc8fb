/*
 * Reads Unity's named input axes and buttons, each OR-ed with the matching HUD control. Unlike the
 * touch schemes, it accelerates only while the vertical axis is pushed forward. setHud hides the
 * HUD buttons and disables floating joysticks, and it must run before any query method because hud
 * is assigned only there.
 */
using UnityEngine;

public class KeyboardControl : IControl {

	protected HUD hud;
	private SensitivityHandler onSensitivityEvent;
	protected float sensitivity = 1f;
	
	public void init(){
		Sensitivity = PreferencesWrapper.loadFloatPropery("KeyboardControl",0.65f);
	}
	
	public float turning(){
		// Keyboard and HUD turns are added before clamping: 1 plus 0.5 clamps to 1, which gives
		// 0.65 at the default sensitivity.
		return Mathf.Clamp(Input.GetAxis("Horizontal") + hud.turning(), -1f, 1f) * sensitivity;
	}
	
	public bool accelerating(){
		// Vertical values between -0.1 and 0.1 count as neither accelerating nor braking.
		return Input.GetAxis("Vertical")>0.1f;
	}
	
	public bool braking(){
		if(Input.GetAxis("Vertical")<-0.1f || hud.braking()) 
			return  true;
		
		return false;
	}
	
	public bool usingNitro(){
		if(Input.GetButton("Nitro") || hud.usingNitro()) 
			return  true;
		
		return false;
	}
	
	public float Sensitivity{
		get{
			return sensitivity;
		} 
		set{
			sensitivity = value;
			PreferencesWrapper.savePropery("KeyboardControl",value);
			if(onSensitivityEvent != null){
				onSensitivityEvent(value);
			}
		}
	}
	
	
	public bool shield(){
		if(Input.GetButton("Shield") || hud.shield()) 
			return  true;
		
		return false;
	}
	
	public bool quickRespawn(){
		if(Input.GetKeyDown(KeyCode.Return))
			return true;
		
		return false;
	}
	
	public bool usingMine(){
		if(Input.GetButton("Fire3") || hud.usingMine()) 
			return  true;
		
		return false;
	}
	
	public bool usingGun(){
		if(Input.GetButton("Fire1") || hud.usingGun()) 
			return  true;
		
		return false;
	}
	
	public bool usingRockets(){
		if(Input.GetButton("Fire2") || hud.usingRockets()) 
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
			return "keyboard";
		}
	}
}
