using System;
using UnityEngine;

/// <summary>
/// A ship of an online race, shared by the players: the owner drives it (the player, or the AI of
/// the master) and sends its place to the other copies, which follow it. Its remote functions build
/// and set up the ship on every copy.
/// </summary>
public class MultiplayerShip : AMultiplayerObject
{
	/// <summary>
	/// Seconds between two sends of the owner's ship position.
	/// </summary>
	public float SyncInterval = 0.1f;

	public Ship Ship { get; private set; }

	public bool IsAi { get; private set; }

	private float lastSync;

	private void Update()
	{
		if (Ship == null || !IsMyObject || Time.time - lastSync < SyncInterval)
			return;
		lastSync = Time.time;
		CallRemoteFunction("SyncTransform", Ship.transform.position, Ship.transform.rotation);
	}

	#region remote functions

	/// <summary>
	/// The player's own ship is a PlayerShip; every other copy is a Ship (driven by the AI here, and
	/// moved to the owner's place by SyncTransform).
	/// </summary>
	private void CreateShip(int shipIndex, int skinIndex, bool isAi)
	{
		IsAi = isAi;
		GameObject shipGO = GameManager.Instance.ships[shipIndex].getMultiplayerShipInstance();
		if (IsMyObject && !isAi)
			Ship = shipGO.AddComponent<PlayerShip>();
		else
			Ship = shipGO.AddComponent<Ship>();
		GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(shipGO);
	}

	private void InitUpgrades(float armorMulti, float gundmgMulti, float minedmgMulti, int spoints, float speed)
	{
		Ship.ShipEnergy.ArmorMultiplier += armorMulti;
		Ship.ShipFight.gun.DamageMultiplier += gundmgMulti;
		Ship.ShipFight.mines.DamageMultiplier += minedmgMulti;
		if (Ship is PlayerShip)
			((PlayerShip)Ship).SmallPointsMultiplier += spoints;
		Ship.ShipMovement.mode.maxSpeed += speed;
		Ship.ShipMovement.mode.maxTriggerSpeed += speed;
		Ship.ShipMovement.mode.maxNitroSpeed += speed;
	}

	private void AddShipToGameOnPosition(int position)
	{
		GameManager.Instance.CurrentModel.RaceRules.ShipsRoot.setElementToPosition(position, Ship);
	}

	/// <summary>
	/// Sets the ship up for the race; the race rules count its laps (its finish, the places).
	/// </summary>
	private void InitShip()
	{
		ARace race = GameManager.Instance.CurrentModel.RaceRules;
		Ship.init(race.DifficultLevel);
		Ship.Stats.LapChangeEvent += race.lapChanged;
	}

	private void SetShipName(string shipName)
	{
		Ship.name = shipName;
	}

	/// <summary>
	/// The ship's player left: it races on as AI, driven by its new owner.
	/// </summary>
	private void SwitchToAI()
	{
		IsAi = true;
	}

	/// <summary>
	/// The ship finished at that server time; for the player's own ship that ends the race here.
	/// </summary>
	private void CheckPosition(int serverTime)
	{
		if (IsMyObject && Ship is PlayerShip)
			GameManager.Instance.CurrentModel.RaceRules.PlaceConfirmed();
	}

	private void CheckFrags(int frags)
	{
		Ship.Stats.Frag = frags;
	}

	private void SyncTransform(Vector3 position, Quaternion rotation)
	{
		if (IsMyObject || Ship == null)
			return;
		Ship.transform.position = position;
		Ship.transform.rotation = rotation;
	}

	/// <summary>
	/// Runs on every copy of the shooter; the target's owner takes the damage of the shooter's
	/// rockets (the shooter's own copy of the target was hit by the rocket itself).
	/// </summary>
	private void RocketHit(int targetId)
	{
		var target = Game.MultiplayerObjects.Find(obj => obj != null && obj.Id == targetId) as MultiplayerShip;
		if (IsMyObject || target == null || !target.IsMyObject || target.Ship == null)
			return;
		foreach (var component in target.Ship.GetComponents<MonoBehaviour>())
		{
			if (component is IDestructable)
			{
				((IDestructable)component).takeDamage(new RemoteRocket(Ship, Ship.ShipFight.rockets.Damage));
				break;
			}
		}
	}

	#endregion

	/// <summary>
	/// Tells the target's owner that this player's rocket hit it.
	/// </summary>
	public void SendRocketHit(Ship target)
	{
		var hit = Game.MultiplayerObjects.Find(obj => obj is MultiplayerShip && ((MultiplayerShip)obj).Ship == target);
		if (hit != null)
			CallRemoteFunction("RocketHit", hit.Id);
	}

	/// <summary>
	/// A rocket of another player, as the damage it does.
	/// </summary>
	private class RemoteRocket : IDestroyer
	{
		private readonly Ship owner;
		private readonly float damage;

		public RemoteRocket(Ship owner, float damage)
		{
			this.owner = owner;
			this.damage = damage;
		}

		public event EventHandler<DamadgeDealtEventArgs> DealtDamadgeEvent;

		public float Damage
		{
			get { return damage; }
		}

		public Ship Owner
		{
			get { return owner; }
		}
	}
}
