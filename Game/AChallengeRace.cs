using UnityEngine;

/// <summary>
/// Abstract challenge race with a description.
/// </summary>
public abstract class AChallengeRace : ARace
{
	/// <summary>
	/// Only subclasses set this. Outside code can only read it.
	/// </summary>
	protected string description;

	public string Description
	{
		get
		{
			return description;
		}
	}
}
