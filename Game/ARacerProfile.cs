using System;
using UnityEngine;

/**
 * Clarsa care gestioneaza informatii despre un pilot. Toate informatiile sunt pastrate intr-un profil.
 * Avem doua tipuri de profil. 
 * 
 * 1) Memoram profilul si datele unui adversar
 * 
 * 2) Memoram profilul unui fantome
 * 
 */

// Here is the place to declare all the variables you need during the game
[Serializable]
public abstract class ARacerProfile
{
	public string name;
	
	public abstract Ship initCurrentShip();
}

/// <summary>
/// Protocol must be assigned before any member reads it, otherwise protocol is null.
/// </summary>
public class GhostProfile : ARacerProfile
{
	private GhostProtocol protocol;
	
	public GhostProfile ()
	{
	}
	
	public override Ship initCurrentShip()
	{
		// The hull comes from the local player's own ship list, indexed by the ShipIndex the
		// protocol recorded.
		GameObject shipGO = (GameManager.Instance.dummy.player.playerShips[this.protocol.ShipIndex]).getShipProfile().getMultiplayerShipInstance();

        var ship = shipGO.AddComponent<GhostShip>();
        ship.Interpolations = this.getInterpolations();
        ship.Stats.TotalTime = this.protocol.Time;

        // The GameObject and the component both take the recorded username.
        shipGO.name = protocol.Username;
        ship.name = protocol.Username;

        GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(shipGO);

		return ship;
	}
	
	public int getPosition()
	{
		return this.protocol.PositionIndex;
	}
	
	public GhostInterpolation[] getInterpolations()
	{
		return this.protocol.Interpolations;
	}
	
	public GhostProtocol Protocol
	{
		set
		{
			this.protocol = value;
		}
	}
}
