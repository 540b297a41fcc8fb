/*
 * Gives non-player ships a new AI control and player ships the shared scheme from settings.
 */
using UnityEngine;

public class ControlFactory {

	public ControlFactory () {}
	
	public static IControl createControlScheme(Ship ship){
		
		if(!(ship is PlayerShip)){
			return new AiControl(ship);
		}
		
		return GameManager.Instance.settings.CurrentControlScheme;
	}
}
