/*
 * Tutorial action that moves the first non-player ship found to a configured local position and
 * Euler rotation, then resets its movement.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class PutEnemyOnPosition : TutorialAction
{
    public float LocalPositionX;

    public float LocalPositionY;

    public float LocalPositionZ;

    public float LocalRotationX;

    public float LocalRotationY;

    public float LocalRotationZ;

    public PutEnemyOnPosition()
    {
    }

    public override void Execute()
    {
        Ship[] ships = (Ship[])UnityEngine.Object.FindObjectsOfType(typeof(Ship));
        // LINQ First throws when every ship found is the player's.
        Ship ship = ships.First(ship1 => !(ship1 is PlayerShip));
        ship.transform.localPosition = new Vector3(LocalPositionX, LocalPositionY, LocalPositionZ);
        ship.transform.localRotation = Quaternion.Euler(LocalRotationX, LocalRotationY, LocalRotationZ);
        // Direction becomes a point 100 units behind the ship: a ship at the origin facing +Z gets
        // (0, 0, -100).
        ship.ShipMovement.Direction = ship.transform.position - ship.transform.forward * 100f;
        ship.ShipMovement.Reset();
    }
}
