using System;

/// <summary>
/// What deals damage: a weapon's shot, a mine, a rocket, a mine on the track.
/// </summary>
public interface IDestroyer
{
	float Damage { get; }
	event EventHandler<DamadgeDealtEventArgs> DealtDamadgeEvent;
	Ship Owner { get; }
}
