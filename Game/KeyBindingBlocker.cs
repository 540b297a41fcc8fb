/*
 * While enabled, blocks every listed key binding and hides every listed object, then unblocks and
 * reactivates them on disable. Null entries in either array are skipped.
 */
using UnityEngine;

public class KeyBindingBlocker : MonoBehaviour {
	/// <summary>
	/// Both arrays default to empty rather than null, so the loops in Block and Unblock can iterate
	/// them directly.
	/// </summary>
	public UIButtonKeyBinding[] toBlock = new UIButtonKeyBinding[0];
	public GameObject[] toDeactivate = new GameObject[0];

	private float _lastEnabled;
	private float _lastDisabled;

	public float LastEnabled {
		get{ return this._lastEnabled; }
	}

	public float LastDisabled {
		get{ return this._lastDisabled; }
	}

	/// <summary>
	/// Blocks while this component is enabled and active, and unblocks when it is disabled.
	/// </summary>
	void OnEnable() {
		Block();
	}

	void OnDisable() {
		Unblock();
	}

	void Block() {
		foreach (var item in toBlock)
		{
			if(null != item) {
				item.Block();
			}
		}

		foreach (var item in toDeactivate) {
			if(null != item) {
				item.SetActive(false);
			}
		}
	}
	
	void Unblock() {
		foreach (var item in toBlock)
		{
			if(null != item) {
				item.Unblock();
			}
		}

		foreach (var item in toDeactivate) {
			if(null != item) {
				// Reactivates each object whether or not it was active before Block ran.
				item.SetActive(true);
			}
		}
	}
}
