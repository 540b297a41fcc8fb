/*
 * Time-trial track picker. It rebuilds a row of TrackSlot objects from GameManager.Instance.tracks
 * whenever Refresh runs, handed to the base class as OnEnableAction. It also wires each slot's
 * click, selection and left/right/up key navigation. Choosing an unlocked slot stores its index in
 * the time-trial model and refreshes the laps and best-time labels, the slot highlights and the
 * main star. Choosing a locked slot disables the main menu's start and back buttons and shows a
 * popup. When the popup closes, those buttons are re-enabled and a delayed coroutine reselects the
 * current slot and unblocks the start button's key binding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeTrialMenu : RefreshAfterActivate
{
	public MainMenu MainMenu;
	public HUDButton StartGameBtn;
	public UILabel LapsLabel;
	public UILabel BestLapTime;
	public UILabel BestTotalTime;
	public UIGrid TracksGrid;
	public GameObject TrackSlotPrefab;
	public RaceStar Star;
	public InfoWindow InfoWindow;
	/// <summary>
	/// Localization key passed to the popup that is shown when a locked track is chosen.
	/// </summary>
	public string WinCupToUnlock = "winCupToUnlock";

	/// <summary>
	/// Slots are added in track order, so a slot's position in this list equals its TrackIndex.
	/// Neighbour linking and DelayedStartButtonUnblock index the list by track index on that basis.
	/// </summary>
	private List<TrackSlot> _trackSlots = new List<TrackSlot>();

	void Start()
	{
		this.RefreshLabels();

		this.StartGameBtn.OnButtonUp += () => GameManager.Instance.singlePlayer.timeTrialModel.loadLevel();
        this.OnEnableAction = Refresh;
	}

	void Refresh()
	{
		// Old slots are destroyed immediately, not at frame end, so the grid's Reposition below
		// only sees the new children and repeated enabling doesn't stack duplicates.
		foreach (var slot in _trackSlots)
		{
			GameObject.DestroyImmediate(slot.gameObject);
		}
		_trackSlots.Clear();

		for (int trackIndex = 0; trackIndex < GameManager.Instance.tracks.Length; trackIndex++)
		{
			var track = GameManager.Instance.tracks[trackIndex];
			var child = NGUITools.AddChild(TracksGrid.gameObject, TrackSlotPrefab);
			// Zero-padded to two digits, so track 7 becomes "07" and name order matches index
			// order for up to 100 tracks.
			child.name = trackIndex.ToString("D2");
			child.transform.localScale = Vector3.one * 0.6f;

			var slot = child.GetComponent<TrackSlot>();
			slot.TrackIndex = trackIndex;
			slot.SetTrackSprite(track.TrackSpriteName);
			slot.SetTrackName(track.TrackDisplayedName);
			slot.SetStarLevel(GameManager.Instance.singlePlayer.timeTrialModel.trackComponents[trackIndex].RaceStars);
			slot.SetUnlocked(track.isUnlocked);

			// track and slot are declared inside the loop, so each closure acts on its own
			// iteration's track and slot.
			Action selectTrack = () =>
				{
					if (!track.IsUnlocked)
					{
						this.MainMenu.EnableAllStartButtons(false);
						this.MainMenu.EnableAllBackButtons(false);

						this.InfoWindow.ShowLocalizedPopup(() =>
						{
							this.MainMenu.EnableAllStartButtons(true);
							this.MainMenu.EnableAllBackButtons(true);
                            this.StartButtonUnblock();
						}, WinCupToUnlock, "ok");
						return;
					}

					GameManager.Instance.singlePlayer.timeTrialModel.CurentTrackIndex = slot.TrackIndex;
					this.RefreshLabels();
					this.RefreshSlots();
					this.RefreshMainStar();
				};

			// Both a click and a slot gaining selection run selectTrack. HandleSelectionChanged
			// scrolls on both gaining and losing selection.
			slot.Button.OnButtonUp += () => selectTrack();
			slot.Button.SelectionChanged += HandleSelectionChanged;
			slot.Button.SelectionChanged += (sender, isSelected) =>
				{
					if (isSelected)
					{
						selectTrack();
					}
				};

			this._trackSlots.Add(slot);


			UIButtonKeys keysForSlot = child.AddComponent<UIButtonKeys>();
			if (null != keysForSlot)
			{
				// Pressing up from any slot moves focus to the main menu's settings button.
				keysForSlot.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();
			} else if (GameType.WorldPaid == GameManager.Instance.GameDeployType)
			{
				Debug.Log(string.Format("Brakuje {0} na {1} [indeks: {2}]", "UIButtonKeys", "Obiekcie z TrackSlot w Time Trial", "nie dotyczy"));
			}

			// The first slot is registered with MainMenu as its return target. Each later slot is
			// linked both ways with the one before it, so left/right walks the whole row.
			if (trackIndex == 0)
			{
				this.MainMenu.SetTopToBottomReturnButton(child);
			}
			else
			{
				keysForSlot.selectOnLeft = this._trackSlots[trackIndex - 1].GetComponent<UIButtonKeys>();
				this._trackSlots[trackIndex - 1].GetComponent<UIButtonKeys>().selectOnRight = keysForSlot;
			}

			// Only the model's current track is highlighted and given UICamera selection.
			if (GameManager.Instance.singlePlayer.timeTrialModel.CurentTrackIndex == trackIndex)
			{
				slot.SetActive(true);
				UICamera.selectedObject = slot.gameObject;
			}
			else
			{
				slot.SetActive(false);
			}
		}

		// Repositioning waits until every child exists; the refreshes then bring scroll, locks,
		// stars and labels in line with the model.
		this.TracksGrid.Reposition();
		this.RefreshSlots();
		this.RefreshLabels();
		this.RefreshMainStar();
	}

	void HandleSelectionChanged(GameObject sender, bool isSelected)
	{
		this.ScrollToSelected(sender);
	}

	private void RefreshMainStar()
	{
		this.Star.SetStarLevel(((TimeTrialTrackComponent)GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrackComponent).RaceStars);
	}

	private void RefreshLabels()
	{
		// All three labels cast the current component to TimeTrialTrackComponent, which it must
		// be.
		this.LapsLabel.text = ((TimeTrialTrackComponent)GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrackComponent).Laps.ToString();
		this.BestLapTime.text = this.FormatTime(((TimeTrialTrackComponent)GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrackComponent).BestLapTime);
		this.BestTotalTime.text = this.FormatTime(((TimeTrialTrackComponent)GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrackComponent).BestTotalTime);
	}

	private void RefreshSlots()
	{
		foreach (var slot in this._trackSlots)
		{
			slot.SetActive(GameManager.Instance.singlePlayer.timeTrialModel.CurentTrackIndex == slot.TrackIndex);
			if (GameManager.Instance.singlePlayer.timeTrialModel.CurentTrackIndex == slot.TrackIndex)
			{
				this.ScrollToSelected(slot.gameObject);
			}

			slot.SetUnlocked(GameManager.Instance.tracks[slot.TrackIndex].IsUnlocked);
			slot.SetStarLevel(GameManager.Instance.singlePlayer.timeTrialModel.trackComponents[slot.TrackIndex].RaceStars);
		}
	}

	private string FormatTime(float timeInSeconds)
	{
		// Zero, NaN and infinite values are shown as the placeholder instead of a time.
		if (timeInSeconds == 0 || float.IsNaN(timeInSeconds) || float.IsInfinity(timeInSeconds))
		{
			return "--:--:--";
		}

		var time = TimeSpan.FromSeconds(timeInSeconds);
		// Shows minutes, seconds and hundredths. For example, 83.5 s gives 1 min 23 s 500 ms,
		// shown as "01:23:50". Only the Minutes component is used, so 3725 s shows as "02:05:00".
		return string.Format("{0:D2}:{1:D2}:{2:D2}", time.Minutes, time.Seconds, time.Milliseconds / 10);
	}

	private void ScrollToSelected(GameObject slot)
	{
		Vector3 slotWorldPosition = slot.transform.position;
		// The slot's position is expressed in the local space of the grid's parent. Springing that
		// parent to minus its x cancels the slot's offset, bringing the slot toward the origin
		// horizontally while y and z stay unchanged.
		Vector3 inParentPos = TracksGrid.transform.parent.InverseTransformPoint(slotWorldPosition);

		SpringPanel.Begin(TracksGrid.transform.parent.gameObject, new Vector3(-inParentPos.x, TracksGrid.transform.parent.localPosition.y, TracksGrid.transform.parent.localPosition.z), 13f);
	}

	private void StartButtonUnblock()
	{
		StartCoroutine(this.DelayedStartButtonUnblock());
	}

	private IEnumerator DelayedStartButtonUnblock()
	{
		// Waits 0.1 s of scaled time after the popup closes before restoring selection.
		yield return new WaitForSeconds(0.1f);
		if (null != this.StartGameBtn)
		{
			// Relies on _trackSlots being ordered by track index.
			var selectedUnlockedTrack = this._trackSlots[GameManager.Instance.singlePlayer.timeTrialModel.CurentTrackIndex].gameObject;
			this.ScrollToSelected(selectedUnlockedTrack);
			UICamera.selectedObject = selectedUnlockedTrack;
			var keyBinding = this.StartGameBtn.GetComponent<UIButtonKeyBinding>();
			if (null != keyBinding)
			{
				keyBinding.Unblock();
			}
		}
	}
}
