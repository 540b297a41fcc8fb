using UnityEngine;
using System;

/*
 * Class used to save data for ghost play
 */
[System.Serializable]
public class GhostInterpolation
{
	/// <summary>
	/// Seconds since the run started, used to order and interpolate the saved samples.
	/// </summary>
	public float timeFromStart;

	public Vector3 point;
	public Vector3 rotation;
	public float turn;
	public int lap;
	public int checkpoint;
    
	public bool isJumping;
	public bool isFastMoving;
	public bool isDestroyed;
}
