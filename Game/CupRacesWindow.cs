/*
 * Rebuilds the race list for the current cup when it starts and each time it is enabled again. It
 * fills the prize labels, destroys the entries from the last build, then adds one entry per league
 * track and a final entry for the versus race. Only the race the player runs next is highlighted,
 * and its description fills Description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CupRacesWindow : RefreshAfterActivate
{
	public GameObject CupRaceHighlightPrefab;
	public UIGrid Races;
	public UILabel Description;
	public UILabel HardPrizeLabel;
	public UILabel SoftPrizeLabel;
	private List<GameObject> _races = new List<GameObject>();

	void Start()
	{
		RefreshRaceList();

        OnEnableAction = () => RefreshRaceList();
	}

	private void RefreshRaceList()
	{
		var cup = GameManager.Instance.singlePlayer.career.CurrentCup;
        HardPrizeLabel.text = cup.hardPrize.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
        SoftPrizeLabel.text = cup.softPrize.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");

        // Destroyed immediately, so the old entries are gone before the new ones are added and the
        // grid is repositioned.
        for (int i = 0; i < this._races.Count(); i++)
		{
			DestroyImmediate(this._races[i]);
		}
		_races.Clear();

		var comp = cup.league.TrackComponents;

		// Runs one step past the track count; the last step adds the versus entry. E.g. 4 tracks
		// give entries "000" to "003" and versus as "004".
		for (int i = 0; i <= comp.Count(); i++)
		{
			if (i != comp.Count)
			{
				_races.Add(NGUITools.AddChild(this.Races.gameObject, CupRaceHighlightPrefab));
				_races[i].name = i.ToString("D3");
				var leagueRaceSlot = _races[i].GetComponent<CupRaceHighlihtSlot>();
				// A track is current only while the league has not ended.
				leagueRaceSlot.SetHighlight(!cup.league.isLeagueEnded() && comp[i] == cup.league.CurrentTrackComponent);
				leagueRaceSlot.RaceNameLabel.SetLocalizedText(comp[i].Name());
			    if (!cup.league.isLeagueEnded() && comp[i] == cup.league.CurrentTrackComponent)
			    {
			        Description.SetLocalizedText(comp[i].description());
                }
			}
			else
			{
				_races.Add(NGUITools.AddChild(this.Races.gameObject, CupRaceHighlightPrefab));
				_races[i].name = i.ToString("D3");
				var leagueRaceSlot = _races[i].GetComponent<CupRaceHighlihtSlot>();
				// Versus is highlighted once the player qualifies for it and it is the cup's
				// current component. When no entry is highlighted, Description keeps its previous
				// text.
				leagueRaceSlot.SetHighlight(cup.league.isPlayerReadyForVersus() && cup.versus == cup.CurrentTrackComponent);
				leagueRaceSlot.RaceNameLabel.SetLocalizedText(cup.versus.Name());
                if (cup.league.isPlayerReadyForVersus() && cup.versus == cup.CurrentTrackComponent)
                {
			        Description.SetLocalizedText(cup.versus.description());
			    } 
			}
		}

		this.Races.Reposition();
	}

}
