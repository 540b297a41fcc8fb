using UnityEngine;

/// <summary>
/// Marks a ship that drives freely while direction triggers are being made: an enabled maker
/// puts the ship's Movement into its debug mode (no steering correction, full turning).
/// </summary>
public class DirectionTriggerMaker : MonoBehaviour
{
}
