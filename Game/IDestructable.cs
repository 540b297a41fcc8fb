using UnityEngine;

/// <summary>
/// What can be aimed at and damaged: the ships and the mines on the track.
/// </summary>
public interface IDestructable
{
	void aim(Ship _aimer, bool isAimed);
	Transform getTransform();
	int HP { get; }
	bool isAimable();
	void takeDamage(IDestroyer damager);
}
