using System.Collections.Generic;

/// <summary>
/// A race whose places go by the enemies each ship destroyed.
/// </summary>
public interface IDestructionRace
{
	Dictionary<Ship, int> DestructionsPerShip { get; }
	DestructionRacePositionChecker FinalPositionchecker { get; }
}
