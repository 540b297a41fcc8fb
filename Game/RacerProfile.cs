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
public class RacerProfile : ARacerProfile
{
	public int shipIndex;

    public ShipProfile getShipProfile()
	{
		return GameManager.Instance.ships[this.shipIndex];
	}
	 
	public override Ship initCurrentShip()
	{
		// The multiplayer hull is used whenever multiplayer is active. The ship gets a plain Ship
		// component with no upgrades applied.
		GameObject shipGO = GameManager.Instance.multiplayer.IsActive ? this.getShipProfile().getMultiplayerShipInstance() : this.getShipProfile().getShipInstance();
		Ship ship =  shipGO.AddComponent<Ship>();
		
		shipGO.name = this.name;
        
        GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(shipGO);
		
		return ship;
	}
}
