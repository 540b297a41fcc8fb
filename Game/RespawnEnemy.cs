/*
 * Tutorial action that finds the first ship that is not the player's and triggers its respawn.
 * LINQ First throws when no such ship exists.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class RespawnEnemy : TutorialAction
{
    public float LocalPositionX;

    public float LocalPositionY;

    public float LocalPositionZ;

    public float LocalRotationX;

    public float LocalRotationY;

    public float LocalRotationZ;

    public RespawnEnemy()
    {
    }

    public override void Execute()
    {
        Ship[] ships = (Ship[])UnityEngine.Object.FindObjectsOfType(typeof(Ship));
        Ship ship = ships.First(ship1 => !(ship1 is PlayerShip));
        ship.ShipEnergy.respawns.respawn();
    }
}
