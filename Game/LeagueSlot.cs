using UnityEngine;

/// <summary>
/// A cup's slot in the career menu: its name, its price, and its state (active, unlocked or
/// locked).
/// </summary>
[RequireComponent(typeof(HUDButton))]
public class LeagueSlot : MonoBehaviour
{
	public HUDButton Button;
	public UILabel[] LeagueNameLabels;
	public UILabel SoftMoneyCostLabel;
	public UILabel HardMoneyCostLabel;

	public GameObject ActiveSprite;
	public GameObject LockSprite;
	/// <summary>
	/// Shown on a locked cup that is the next to unlock.
	/// </summary>
	public GameObject SmallLock;

	void Awake()
	{
		Button = GetComponent<HUDButton>();
	}

	public void SetLeagueActive()
	{
		SetState(true, false, false);
	}

	public void SetLeagueUnlocked()
	{
		SetState(false, false, false);
	}

	/// <summary>
	/// A cup whose previous cup is unlocked can be unlocked next: it shows the small lock and its
	/// price.
	/// </summary>
	public void SetLeagueLocked(bool previousUnlocked)
	{
		SetState(false, true, previousUnlocked);
	}

	private void SetState(bool active, bool locked, bool nextToUnlock)
	{
		ActiveSprite.SetActive(active);
		LockSprite.SetActive(locked);
		SmallLock.SetActive(nextToUnlock);
		SoftMoneyCostLabel.gameObject.SetActive(nextToUnlock);
		HardMoneyCostLabel.gameObject.SetActive(nextToUnlock);
	}
}
