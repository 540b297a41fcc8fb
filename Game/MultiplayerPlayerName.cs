/*
 * Holds the name and place labels of one lobby player row.
 */
using UnityEngine;

public class MultiplayerPlayerName : MonoBehaviour 
{	
	public UILabel Name;
	public UILabel Place;
}
