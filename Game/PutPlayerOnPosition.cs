/*
 * Tutorial action that places the player ship at a configured local position and Euler rotation,
 * points its movement direction 100 units behind it, resets movement and snaps the camera. Nothing
 * happens without a player ship.
 */
using System;
using UnityEngine;

[Serializable]
public class PutPlayerOnPosition : TutorialAction {    
    public float LocalPositionX;

    public float LocalPositionY;

    public float LocalPositionZ;

    public float LocalRotationX;

    public float LocalRotationY;

    public float LocalRotationZ;

    public PutPlayerOnPosition()
    {
    }

    public override void Execute()
    {
        PlayerShip playerShip = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (playerShip != null)
        {
            playerShip.transform.localRotation = Quaternion.Euler(LocalRotationX, LocalRotationY, LocalRotationZ);
            playerShip.transform.localPosition = new Vector3(LocalPositionX, LocalPositionY, LocalPositionZ);
            // This runs after both transform changes, so it uses the new world position and
            // facing.
            playerShip.ShipMovement.Direction = playerShip.transform.position - playerShip.transform.forward * 100f;
            playerShip.ShipMovement.Reset();
            playerShip.Cam.Snap();
        }
    }
}
