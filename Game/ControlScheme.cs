/*
 * Holds one named sensitivity value: init reads it from preferences under the scheme's name, and
 * the Sensitivity setter saves it under that same name and then notifies any OnSensitivityEvent
 * subscriber.
 */
using UnityEngine;

[System.Serializable]
public class ControlScheme
{
	public string name;
	
	public float sensitivity = 0.5f;
	
	public delegate void SensitivityHandler( float sensitivity );
	public SensitivityHandler OnSensitivityEvent;
	
	public ControlScheme()
	{
		
	}
	
	public void init(){
		sensitivity = PreferencesWrapper.loadFloatPropery(name);
	}
	
	public float Sensitivity
	{
		get{
			return sensitivity;
		}
		set{
			sensitivity = value;
			PreferencesWrapper.savePropery(name, value);
			if(OnSensitivityEvent != null){
				OnSensitivityEvent(value);
			}
		}
	}
}
