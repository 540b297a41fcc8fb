/*
 * Holds the name and frags label references for one destruction race summary entry.
 */
using UnityEngine;

public class DestructionRaceSumUpLabel : MonoBehaviour {

	public UILabel NameLabel;

	public UILabel FragsLabel;
}
