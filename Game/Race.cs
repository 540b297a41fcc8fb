using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The race scene's race controller. The race starts, after its countdown, once both the race
/// rules and the cutscene say they are ready; while it runs the places are kept up to date.
/// </summary>
public class Race : MonoBehaviour
{
	public event EventHandler PlayerHudReady;

	public int CountdownFrom = 3;
	public string GoText = "GO!";
	public float PlaceCheckInterval = 0.25f;

	private ARace rules;
	private bool raceRuleReady;
	private bool cutsceneReady;
	private bool started;
	private float nextPlaceCheck;
	private List<ABonus> bonuses = new List<ABonus>();

	void Awake()
	{
		bonuses.AddRange((ABonus[])FindObjectsOfType(typeof(ABonus)));
	}

	/// <summary>
	/// The rules this scene runs (LevelLoader hands them over).
	/// </summary>
	public ARace Rules
	{
		get { return rules; }
		set
		{
			rules = value;
			rules.Race = this;
		}
	}

	public void setRaceRuleReady(bool ready)
	{
		raceRuleReady = ready;
		tryStart();
	}

	public void setCutsceneReady(bool ready)
	{
		cutsceneReady = ready;
		tryStart();
	}

	/// <summary>
	/// The player's ship has its HUD: the rules may now set the HUD up.
	/// </summary>
	public void OnPlayerHudReady()
	{
		if (PlayerHudReady != null)
			PlayerHudReady(this, EventArgs.Empty);
	}

	/// <summary>
	/// Bonuses that are about to go (barrier keys in the online races) are no longer the race's.
	/// </summary>
	public void RemoveBonuses(ABonus[] removed)
	{
		bonuses.RemoveAll(b => removed.Contains(b));
	}

	public void ForceCheckPlace()
	{
		if (rules != null && rules.Ships != null)
			rules.PositionChecker.checkPlace(rules.Ships);
	}

	public void ForceUpdateShipPositionsAndUpdateOnHUD()
	{
		if (rules == null || rules.Ships == null)
			return;
		rules.PositionChecker.checkPlace(rules.Ships);
		rules.PositionChecker.checkPhysicalPlaceIndependently(rules.Ships);
		if (rules.Player != null && rules.Player.Hud != null)
			rules.Player.Hud.PlaceLabel.text = rules.Player.Stats.Place.ToString();
	}

	/// <summary>
	/// A race left from its pause menu (or slowed behind its summary) gives the next scene normal
	/// time again.
	/// </summary>
	void OnDestroy()
	{
		Time.timeScale = 1f;
	}

	void Update()
	{
		if (!started || Time.time < nextPlaceCheck)
			return;
		nextPlaceCheck = Time.time + PlaceCheckInterval;
		ForceUpdateShipPositionsAndUpdateOnHUD();
	}

	private void tryStart()
	{
		if (started || !raceRuleReady || !cutsceneReady)
			return;
		started = true;
		StartCoroutine(countdown());
	}

	private IEnumerator countdown()
	{
		HUD hud = rules.Player != null ? rules.Player.Hud : null;
		if (rules.CountBeforeRace && hud != null)
		{
			for (int i = CountdownFrom; i > 0; i--)
			{
				hud.setCounting(i.ToString());
				yield return new WaitForSeconds(1f);
			}
			hud.setCounting(GoText);
		}
		foreach (var bonus in bonuses)
		{
			if (bonus != null)
				bonus.show();
		}
		rules.start();
		ForceUpdateShipPositionsAndUpdateOnHUD();
		if (hud != null && rules.CountBeforeRace)
		{
			yield return new WaitForSeconds(1f);
			if (hud.CountingLabel.text == GoText)
				hud.setCounting(string.Empty);
		}
	}
}
