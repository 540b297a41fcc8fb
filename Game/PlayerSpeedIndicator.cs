/*
 * Shows the player ship's rigidbody speed as an on-screen label; the rigidbody is looked up once
 * in Start.
 */
using UnityEngine;

public class PlayerSpeedIndicator : MonoBehaviour {

	Rigidbody rigidbody;
	// Use this for initialization
	void Start () 
	{
		rigidbody = GameManager.Instance.CurrentModel.RaceRules.Player.rigidbody;
	}
	
	void OnGUI()
	{
		if(rigidbody!=null)
			GUI.Label (new Rect(10,10,400,100), "Player Speed: "+rigidbody.velocity.magnitude);
	}
}
