/*
 * Serializable bundle of per-difficulty tuning values for the AI and the player, holding data
 * only.
 */
using UnityEngine;


[System.Serializable]
public class DifficultLevel
{
	public string name;
	public int aiArmorMultiplier;
	public int playerArmorMultiplier;
	
	public float aiSpeedValueChanger = -10;
	public float aiSensitivity = 1;
}
