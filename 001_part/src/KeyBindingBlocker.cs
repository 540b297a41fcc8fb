using UnityEngine;

/// <summary>
/// Blocks the listed key bindings and hides the listed objects; Unblock reverses both, and null
/// entries are skipped.
/// </summary>
public class KeyBindingBlocker : MonoBehaviour {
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
	/// Block and Unblock run only when these methods are called, since the names are not Unity's
	/// OnEnable and OnDisable messages.
	/// </summary>
	void OnEnabled() {
		Block();
	}

	void OnDisabled() {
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
				item.SetActive(true);
			}
		}
	}
}
