/*
 * One track tile in a grid. It shows a sprite, a localized name, an optional star level and lock
 * overlays. Its highlighted state is kept by forcing hover on every colour and scale effect on the
 * object. Awake caches those effects and the LockableButton, and hides the parents of the cost
 * labels in the WorldPaid build.
 */
using UnityEngine;

[RequireComponent(typeof(HUDButton))]
public class TrackSlot : MonoBehaviour
{
	private const float SELECTED_SIZE = 1.1f;
	public GameObject LockSprite;
	public GameObject SmallLock;
	public int TrackIndex;
	public LockableButton Button;
	public RaceStar Star;

	private UIButtonColorEx[] _buttonColors;
	private UIButtonScaleEx[] _buttonScales;
	public UISprite TrackSprite;
	public UILabel TrackNameLabel;
	public UILabel HardCostLabel;
	public UILabel SoftCostLabel;

	void Awake()
	{
		// Replaces any inspector value with the LockableButton on this object.
		this.Button = this.GetComponent<LockableButton>();
		this._buttonColors = this.GetComponents<UIButtonColorEx>();
		this._buttonScales = this.GetComponents<UIButtonScaleEx>();

		if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
		{
			this.HardCostLabel.transform.parent.gameObject.SetActive(false);
			this.SoftCostLabel.transform.parent.gameObject.SetActive(false);
		}
	}

	public void SetUnlocked(bool unlock)
	{
		this.LockSprite.SetActive(!unlock);
	}

	/// <summary>
	/// Unlike the one-argument overload, this also sets the small lock independently of the unlock
	/// state.
	/// </summary>
	public void SetUnlocked(bool unlock, bool showLock)
	{
		this.LockSprite.SetActive(!unlock);
		this.SmallLock.SetActive(showLock);
	}

	public void SetStarLevel(int level)
	{
		if (this.Star != null)
		{
			this.Star.SetStarLevel(level);
		}
	}

	public void SetActive(bool active)
	{
		// Passing true makes every cached scale and colour effect hold a forced hover, and passing
		// false releases it. This is how the current track stays highlighted.
		foreach (var buttonScale in this._buttonScales)
		{
			buttonScale.KeepState = active;
			buttonScale.ForceHover(active);
		}

		foreach (var buttonColor in this._buttonColors)
		{
			buttonColor.KeepState = active;
			buttonColor.ForceHover(active);
		}
	}

	public void SetTrackSprite(string spriteName)
	{
		this.TrackSprite.spriteName = spriteName;
	}

	public void SetTrackName(string trackName)
    {
        this.TrackNameLabel.SetLocalizedText(trackName);
	}
}
