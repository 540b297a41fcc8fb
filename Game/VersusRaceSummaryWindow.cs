/*
 * Shows the end-of-race summary for a versus race: points earned and totals, a won or lost
 * message, and one row per ship ordered by finishing place. Show fills the labels, builds the rows
 * through ShowForVersus and resets the timer. Update and the continue button then run the stored
 * callback or load the menu, and quitAlready lets only the first of them act.
 */
using System;
using System.Linq;
using UnityEngine;

public class VersusRaceSummaryWindow : MonoBehaviour
{
    public UILabel AddedSoft;
    public UILabel AddedHard;
    public UILabel TotalSoft;
    public UILabel TotalHard;
    public UIGrid NamesGrid;
    public UILabel ResultLabel;
    public UILabel VersusWinLabel;
    public UILabel countDown;

    public GameObject PlacePrefab;

    public HUDButton ContinueBtn;

    public string PlayerLabelColor;
    public string PlayerDisplayName;
    public string PlayerWonText;
    public string PlayerLostText;

    private double timeStart;
    private float timeSec;
    private bool quitAlready;

    private Action ccallback;

    public void Show(ARace race, Action callback)
    {
        if (DeployManager.ValidateTag("WP8"))
        {
            AddedHard.transform.parent.gameObject.SetActive(false);
            TotalHard.transform.parent.gameObject.SetActive(false);
        }

        // Each call to Show adds another handler; quitAlready, cleared below for this summary,
        // makes only the first continue take effect, with this summary's callback.
        ContinueBtn.OnButtonUp += () =>
        {
			if (!quitAlready)
			{
	            if (ccallback != null)
				{
	                ccallback();
					quitAlready = true;
				}
	            else
				{
	                GameManager.Instance.loadMenu();
					quitAlready = true;
				}
			}
        };

        ccallback = callback;

        // Unlike the time-trial summary, the soft total adds this race's points to the stored
        // player's. For example, 120 earned and 1000 held shows 1,120 outside mobile.
        AddedSoft.text = string.Format("+ {0}", race.Player.SmallPoints);
        AddedHard.text = "+ 0";
        TotalSoft.text = (race.Player.SmallPoints + GameManager.Instance.dummy.player.SmallPoints).ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
        TotalHard.text = GameManager.Instance.dummy.player.BigPoints.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");

        // The race must be a VersusRace; the cast throws otherwise.
        ShowForVersus((VersusRace)race);
        timeStart = Time.realtimeSinceStartup;
        countNr = 15;
        timeSec = 0;
        quitAlready = false;
    }
	
	private int countNr = 15;
	void Update ()
	{
		if (!quitAlready)
		{
	        // Any key continues once 5 real seconds have passed since Show; after 15 seconds it
	        // continues on its own.
	        if ((Input.anyKey && timeStart + 5 < Time.realtimeSinceStartup) || timeStart + 15 < Time.realtimeSinceStartup)
	        {
	            if (ccallback != null)
				{
	                ccallback();
					quitAlready = true;
				}
	            else
				{
	                GameManager.Instance.loadMenu();
					quitAlready = true;
				}
	        }
			
			// countDown needs to be only shown every second instead of each frame
			timeSec += Time.deltaTime;
			// Comparing the sum of scaled deltaTime with timeScale makes a tick about one real
			// second at any time scale, except 0, where it never ticks.
			if(timeSec > Time.timeScale)
			{
				if (countDown != null)
				{
					countDown.text = countNr.ToString();
				}
				countNr --;
				timeSec = 0;	
			}
		}
	}

    private void ShowForVersus(VersusRace race)
    {
        // Sorting by place makes row i the ship in place i + 1, which is the number printed.
        var ships = race.Ships.OrderBy(s => s.Stats.Place).ToArray();

        ResultLabel.SetLocalizedText(race.Player.Stats.Place == 1 ? PlayerWonText : PlayerLostText);

        // The extra win label appears only on Droid3D deploys when the player finished first.
        var showEpicWinMessage = GameManager.Instance.GameDeployType == GameType.Droid3D && race.Player.Stats.Place == 1;
        VersusWinLabel.gameObject.SetActive(showEpicWinMessage);

        for (int i = 0; i < ships.Length; ++i)
        {
            var ship = ships[i];
            var place = NGUITools.AddChild(NamesGrid.gameObject, PlacePrefab);
            place.name = i.ToString("D2");
            var row = place.GetComponent<SingleRaceSummaryPlace>();

            // The player's cells are wrapped in an NGUI colour tag, [colour]text[-], so only that
            // row is tinted.
            row.PlaceLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, string.Format("{0}.", i + 1)) : string.Format("{0}.", i + 1);
            // Unfinished ships get their time padded by a random whole number from i*10 to i*20 -
            // 1, for example 20 to 39 for the third row.
            var time = ship.Stats.IsRaceCompleted ? ship.Stats.TotalTime : ship.Stats.TotalTime + UnityEngine.Random.Range(i*10,i*20);
            row.TimeLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, ship.Stats.FormatTime(time)) : ship.Stats.FormatTime(time);
            row.NameLabel.text = ship is PlayerShip ? string.Format("[{0}]{1}[-]", PlayerLabelColor, PlayerDisplayName) : ship.name;
        }

        // Lays out the new rows once they have all been added.
        NamesGrid.Reposition();
    }
}
