using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The race screen: the touch buttons and joysticks the control schemes read, the player's
/// place, lap, time, health and ammo, the countdown and the race messages, the pause menu, the
/// quick shop, the respawn panel, the popups and the summary windows at the end.
/// </summary>
public class HUD : MonoBehaviour
{
	public event Action<bool> ApplicationFocusChanged;

	#region controls
	public HUDButton LeftButton;
	public HUDButton RightButton;
	public HUDButton BrakeButton;
	public HUDButton NitroButton;
	public HUDButton GunButton;
	public HUDButton RocketsButton;
	public HUDButton MineButton;
	public HUDButton ShieldButton;
	public HUDButton PauseButton;

	public Transform ActionButtons;
	public Vector3 ButtonsCenterPosition;
	public Vector3 ButtonsLeftPosition;
	public Vector3 ButtonsRightPosition;

	public Joystick LeftJoystick;
	public Joystick RightJoystick;
	#endregion

	#region labels
	public HUDLabel allLapsLabel;
	public HUDLabel shipsAmountLabel;
	public UILabel LapLabel;
	public UILabel PlaceLabel;
	public UILabel TimeLabel;
	public UILabel SmallPointsLabel;
	public UILabel GunLabel;
	public UILabel RocketsLabel;
	public UILabel MinesLabel;
	public UILabel NitrosLabel;
	public UILabel ShieldsLabel;
	public UILabel CountingLabel;
	public UILabel TimeToBestLabel;
	public HUDBar HealthBar;
	public GameObject BestTimeInfo;
	public GameObject FinalLapInfo;
	public GameObject WaitingLabel;
	public GameObject HitEffect;
	public float MessageTime = 2f;
	public float ScaleTime = 0.2f;
	#endregion

	#region windows
	public QuickShop QuickShop;
	public QuickShopButton QuickShopButton;
	public QuickMenu QuickMenu;
	public QuickRespawnPanel RespawnPanel;
	public InfoWindow InfoPopup;
	public PopupWindow WindowPopup;
	public NearEnemyInfoController EnemyInfoController;
	public DestructionRaceSumUp DestructionRaceSumUp;
	public VersusRaceSummaryWindow VersusSummary;
	public TimeTrialRaceSummaryWindow TimeTrialSummary;
	public GameObject[] tutorialArrows;
	#endregion

	private PlayerShip player;
	private Joystick currentJoystick;

	void Awake()
	{
		// A HUDLabel shows its text through the UILabel on its object, a HUDBar through its
		// UIFilledSprite.
		foreach (HUDLabel label in new[] { allLapsLabel, shipsAmountLabel })
		{
			if (label.GetComponent<UILabel>() == null)
				label.gameObject.AddComponent<UILabel>();
		}
		if (HealthBar.GetComponent<UIFilledSprite>() == null)
			HealthBar.gameObject.AddComponent<UIFilledSprite>();
	}

	void Start()
	{
		PauseButton.OnButtonUp += togglePause;
		QuickMenu.InterceptorCloseButton.OnButtonUp += togglePause;
		QuickShopButton.OnButtonUp += () => QuickShop.Show = true;
		QuickMenu.gameObject.SetActive(false);
		RespawnPanel.gameObject.SetActive(false);
		VersusSummary.gameObject.SetActive(false);
		TimeTrialSummary.gameObject.SetActive(false);
		BestTimeInfo.SetActive(false);
		FinalLapInfo.SetActive(false);
		WaitingLabel.SetActive(false);
		HitEffect.SetActive(false);
		foreach (var arrow in tutorialArrows)
			arrow.SetActive(false);
		CountingLabel.text = string.Empty;
		TimeToBestLabel.text = string.Empty;
	}

	/// <summary>
	/// The player whose race this HUD shows: its counters follow the ship's events.
	/// </summary>
	public void setPlayer(PlayerShip ship)
	{
		player = ship;
		player.ShipFight.gun.AmmoChangeEvent += amount => GunLabel.text = amount.ToString();
		player.ShipFight.rockets.AmmoChangeEvent += amount => RocketsLabel.text = amount.ToString();
		player.ShipFight.mines.AmmoChangeEvent += amount => MinesLabel.text = amount.ToString();
		player.ShipMovement.mode.NitroAmountEvent += amount => NitrosLabel.text = amount.ToString();
		player.ShipEnergy.ShieldAmountEvent += amount => ShieldsLabel.text = amount.ToString();
		player.ShipEnergy.OnHealthEvent += hp => HealthBar.setBarValue(Mathf.Clamp01(hp / (float)player.ShipEnergy.maxHealth));
		player.SmallPointsEvent += points => SmallPointsLabel.text = points.ToString();
		GunLabel.text = player.ShipFight.gun.Ammo.ToString();
		RocketsLabel.text = player.ShipFight.rockets.Ammo.ToString();
		MinesLabel.text = player.ShipFight.mines.Ammo.ToString();
		NitrosLabel.text = player.ShipMovement.mode.Nitros.ToString();
		ShieldsLabel.text = player.ShipEnergy.Shields.ToString();
		SmallPointsLabel.text = player.SmallPoints.ToString();
		HealthBar.setBarValue(1f);
	}

	void Update()
	{
		if (player == null)
			return;
		ARace race = GameManager.Instance.CurrentModel.RaceRules;
		PlaceLabel.text = player.Stats.Place.ToString();
		LapLabel.text = Mathf.Clamp(player.Stats.Lap, 1, race.LapPerRace).ToString();
		TimeLabel.text = player.Stats.FormatTime(player.Stats.TotalTime);
		if (Input.GetKeyDown(KeyCode.Escape) && player.isStarted)
			togglePause();
	}

	void OnApplicationFocus(bool focus)
	{
		if (ApplicationFocusChanged != null)
			ApplicationFocusChanged(focus);
	}

	#region input
	public float turning()
	{
		return (RightButton.IsDown ? 1f : 0f) - (LeftButton.IsDown ? 1f : 0f);
	}

	public bool braking()
	{
		return BrakeButton.IsDown;
	}

	public bool usingNitro()
	{
		return NitroButton.IsDown;
	}

	public bool usingGun()
	{
		return GunButton.IsDown;
	}

	public bool usingRockets()
	{
		return RocketsButton.IsDown;
	}

	public bool usingMine()
	{
		return MineButton.IsDown;
	}

	public bool shield()
	{
		return ShieldButton.IsDown;
	}

	/// <summary>
	/// The steering and brake buttons, which only the touch button schemes show.
	/// </summary>
	public void buttonShow(bool show)
	{
		LeftButton.gameObject.SetActive(show);
		RightButton.gameObject.SetActive(show);
		BrakeButton.gameObject.SetActive(show);
	}

	public void ButtonsOnCenter()
	{
		ActionButtons.localPosition = ButtonsCenterPosition;
	}

	public void ButtonsOnLeft()
	{
		ActionButtons.localPosition = ButtonsLeftPosition;
	}

	public void ButtonsOnRight()
	{
		ActionButtons.localPosition = ButtonsRightPosition;
	}

	public Joystick CurrentJoystick
	{
		get { return currentJoystick; }
	}

	public void EnableLeftFloatingJoystick()
	{
		RightJoystick.gameObject.SetActive(false);
		LeftJoystick.gameObject.SetActive(true);
		currentJoystick = LeftJoystick;
	}

	public void EnableRightFloatingJoystick()
	{
		LeftJoystick.gameObject.SetActive(false);
		RightJoystick.gameObject.SetActive(true);
		currentJoystick = RightJoystick;
	}

	public void DisableFloatingJoysticks()
	{
		LeftJoystick.gameObject.SetActive(false);
		RightJoystick.gameObject.SetActive(false);
		currentJoystick = null;
	}
	#endregion

	#region pause
	private void togglePause()
	{
		ARace race = GameManager.Instance.CurrentModel.RaceRules;
		race.pause();
		QuickMenu.gameObject.SetActive(race.IsPaused);
	}

	public void ForcePause()
	{
		ARace race = GameManager.Instance.CurrentModel.RaceRules;
		if (!race.IsPaused)
			race.pause();
	}

	public void ForceUnpause()
	{
		ARace race = GameManager.Instance.CurrentModel.RaceRules;
		if (race.IsPaused)
			race.pause();
	}
	#endregion

	#region messages
	public void setCounting(string text)
	{
		CountingLabel.text = text;
	}

	public void showFinalLap()
	{
		StartCoroutine(showFor(FinalLapInfo));
	}

	public void ShowBestTime()
	{
		StartCoroutine(showFor(BestTimeInfo));
	}

	/// <summary>
	/// The gap to the leader, as "+00:02:50".
	/// </summary>
	public void ShowTimeToBestPlayer(float time)
	{
		TimeToBestLabel.text = "+" + player.Stats.FormatTime(time);
		StartCoroutine(showFor(TimeToBestLabel.gameObject));
	}

	public void ShowWaitingLabel(bool show)
	{
		WaitingLabel.SetActive(show);
	}

	public void HitByGun()
	{
		StartCoroutine(showFor(HitEffect, 0.2f));
	}

	public void ShowCriticalLevel(bool show)
	{
		if (show)
			HealthBar.StartFlashing();
		else
			HealthBar.StopFlashing();
	}

	private IEnumerator showFor(GameObject shown)
	{
		return showFor(shown, MessageTime);
	}

	private IEnumerator showFor(GameObject shown, float time)
	{
		shown.SetActive(true);
		yield return new WaitForSeconds(time);
		shown.SetActive(false);
	}

	public void ScaleGun()
	{
		scale(GunLabel);
	}

	public void ScaleRocket()
	{
		scale(RocketsLabel);
	}

	public void ScaleMines()
	{
		scale(MinesLabel);
	}

	public void ScaleNitros()
	{
		scale(NitrosLabel);
	}

	public void ScaleShields()
	{
		scale(ShieldsLabel);
	}

	/// <summary>
	/// The counter grows and shrinks back, to show it was refilled.
	/// </summary>
	private void scale(UILabel counter)
	{
		counter.transform.localScale = Vector3.one * 1.5f;
		TweenScale.Begin(counter.gameObject, ScaleTime, Vector3.one);
	}
	#endregion

	#region windows
	public void ShowRespawnPanel()
	{
		RespawnPanel.gameObject.SetActive(true);
	}

	public void HideRespawnPanel()
	{
		RespawnPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the race screen; the summary windows show on their own.
	/// </summary>
	public void hide()
	{
		foreach (Transform child in transform)
			child.gameObject.SetActive(false);
	}

	/// <summary>
	/// The time trial and versus races have their summary window; any other race (a destruction
	/// race with its frag table) goes on to the callback once the mode's wait after the finish is
	/// over.
	/// </summary>
	public void ShowSingleRaceSummary(Action callback)
	{
		ARace race = GameManager.Instance.CurrentModel.RaceRules;
		if (race is TimeRace)
		{
			TimeTrialSummary.gameObject.SetActive(true);
			TimeTrialSummary.Show(race, callback);
		}
		else if (race is VersusRace)
		{
			VersusSummary.gameObject.SetActive(true);
			VersusSummary.Show(race, callback);
		}
		else
		{
			ShowRaceSumUp(callback);
		}
	}

	/// <summary>
	/// An online race ends here: its mode scores it (prizes, stars), a speed or kill match keeps
	/// the places for its last-race ranking and marks the player's result to be sent, then the
	/// frag table of a destruction race and the callback.
	/// </summary>
	public void ShowMultiplayerRaceSummary(Action callback)
	{
		AModeModel model = GameManager.Instance.CurrentModel;
		model.checkScore();
		ARace race = model.RaceRules;
		if (model is ChinaSpeedMatchModel)
		{
			var speed = (ChinaSpeedMatchModel)model;
			speed.results.Clear();
			foreach (Ship ship in race.Ships)
				speed.results.Add(new ChinaSpeedMatchModel.RaceResults(ship.name, ship.Stats.TotalTime, ship.Stats.Place, ship == race.Player));
			speed.results.Sort((a, b) => a.place.CompareTo(b.place));
			speed.playerResults = speed.results.Find(r => r.isPlayer);
			speed.wasSend = false;
		}
		else if (model is ChinaKillMatchModel)
		{
			var kill = (ChinaKillMatchModel)model;
			kill.results.Clear();
			foreach (Ship ship in race.Ships)
				kill.results.Add(new ChinaKillMatchModel.RaceResultsK(ship.name, ship.Stats.Frag, ship.Stats.Place, ship == race.Player));
			kill.results.Sort((a, b) => a.place.CompareTo(b.place));
			kill.playerResults = kill.results.Find(r => r.isPlayer);
			kill.wasSend = false;
		}
		ShowRaceSumUp(callback);
	}

	/// <summary>
	/// A destruction race shows its frag table; then the callback after the mode's wait.
	/// </summary>
	private void ShowRaceSumUp(Action callback)
	{
		if (GameManager.Instance.CurrentModel.RaceRules is IDestructionRace)
		{
			DestructionRaceSumUp.gameObject.SetActive(true);
			DestructionRaceSumUp.Refresh();
		}
		StartCoroutine(afterFinish(callback));
	}

	private IEnumerator afterFinish(Action callback)
	{
		float end = Time.realtimeSinceStartup + GameManager.Instance.CurrentModel.WaitAfterFinish;
		while (Time.realtimeSinceStartup < end)
			yield return null;
		if (callback != null)
			callback();
	}
	#endregion
}
