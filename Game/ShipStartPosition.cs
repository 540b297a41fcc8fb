using System.Linq;
using UnityEngine;

/// <summary>
/// The starting grid: the ships are put on its positions (children of this object), one ship a
/// position, so that the grid holds every racer of the race.
/// </summary>
public class ShipStartPosition : MonoBehaviour
{
	public Transform[] positions;

	private Ship[] taken;

	void Awake()
	{
		// Without positions set in the Inspector, the children are the grid.
		if (positions == null || positions.Length == 0)
			positions = (from Transform child in transform select child).ToArray();
		taken = new Ship[positions.Length];
	}

	public int Count
	{
		get { return positions.Length; }
	}

	public bool HasFreePosition
	{
		get { return firstFreePosition() >= 0; }
	}

	/// <summary>
	/// The index of the first position nobody holds, or -1 when the grid is full.
	/// </summary>
	public int firstFreePosition()
	{
		for (int i = 0; i < positions.Length; i++)
		{
			if (Taken[i] == null)
				return i;
		}
		return -1;
	}

	public void ClearPositionCheck()
	{
		taken = new Ship[positions.Length];
	}

	/// <summary>
	/// Puts the ship on the position, still, facing the way the position faces.
	/// </summary>
	public void setElementToPosition(int index, Ship ship)
	{
		for (int i = 0; i < Taken.Length; i++)
		{
			if (taken[i] == ship)
				taken[i] = null;
		}
		taken[index] = ship;
		ship.transform.parent = positions[index];
		ship.transform.localPosition = Vector3.zero;
		ship.transform.localRotation = Quaternion.identity;
		if (ship.ShipMovement != null)
			ship.ShipMovement.Reset();
		if (ship.ShipEnergy != null)
			ship.ShipEnergy.respawns.RespawnPosition = ship.transform.position;
	}

	/// <summary>
	/// The position asked for when it is free, else the first free one.
	/// </summary>
	public void setElementToPositionSafely(int index, Ship ship)
	{
		if (index >= 0 && index < positions.Length && Taken[index] == null)
			setElementToPosition(index, ship);
		else
			setElementToFirstFreePosition(ship);
	}

	public void setElementToFirstFreePosition(Ship ship)
	{
		int index = firstFreePosition();
		if (index >= 0)
			setElementToPosition(index, ship);
	}

	private Ship[] Taken
	{
		get
		{
			if (taken == null || taken.Length != positions.Length)
				taken = new Ship[positions.Length];
			return taken;
		}
	}
}
