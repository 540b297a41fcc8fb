/*
 * Shows the end-of-race summary for a time trial. It lists the soft-point prize, the player's
 * totals, and the best lap and total time against the track's gold, silver and bronze times, with
 * a countdown. Show fills the labels and resets the timer state. Update and the continue button
 * then run the stored callback, or load the menu when there is none, and quitAlready lets only the
 * first of them act.
 */
using UnityEngine;
using System;

public class TimeTrialRaceSummaryWindow : MonoBehaviour
{
    public UILabel AddedSoft;
    public UILabel AddedHard;
    public UILabel TotalSoft;
    public UILabel TotalHard;
    public HUDButton ContinueBtn;

    public UILabel BestLapTimeLabel;
    public UILabel TotalTimeLabel;

    public UILabel GoldTimeLabel;
    public UILabel SilverTimeLabel;
    public UILabel BronzeTimeLabel;

    public UILabel countDown;

    private double timeStart;
    private float timeSec;
    private Action ccallback;
    private bool quitAlready;

    private int countNr = 15;

    public RaceStar Star;

    /// <summary>
    /// Expects the current model to be a time trial. RaceRules is cast to TimeRace and the track
    /// component to TimeTrialTrackComponent, and any other type throws InvalidCastException.
    /// </summary>
    public void Show(ARace race, Action callback)
    {
        // WP8 deploys hide the hard-currency rows.
        if (DeployManager.ValidateTag("WP8"))
        {
            AddedHard.transform.parent.gameObject.SetActive(false);
            TotalHard.transform.parent.gameObject.SetActive(false);
        }

        // Each call to Show adds another handler; quitAlready, cleared below for this summary,
        // keeps the continue action (this summary's callback) from running more than once.
        ContinueBtn.OnButtonUp += () =>
        {
			if (!quitAlready)
			{
	            if (ccallback != null)
	            {
	                Debug.Log("Przycisk ma callback");
	                ccallback();
					quitAlready = true;
	            }
	            else
	            {
	                Debug.Log("Przycisk continue nie dostal callback-a, dlatego nie dziala");
	                GameManager.Instance.loadMenu();
					quitAlready = true;
	            }
			}
        };

        ccallback = callback;
        var points = 0;
        var prize = 0;
        if (race.raceModel != null)
        {
            // A prize of -1 shows 0, and a prize of 0 falls back to the race player's SmallPoints.
            // Any other value is shown as it is, so a prize of 250 shows +250.
            prize = race.raceModel.getRaceSoftPrize(race.Player.Stats.Place);
            if(prize == -1)
                    points = 0;
            else if (prize == 0)
                    points = race.Player.SmallPoints;
            else
                points = prize;
        }
        else
        {
            points = race.Player.SmallPoints;
        }

        AddedSoft.text = string.Format("+{0}", points);
        AddedHard.text = "+0";
        // Mobile deploys print the raw number; every other type uses "N0", which adds group
        // separators, so 12345 shows as 12,345.
        TotalSoft.text = GameManager.Instance.dummy.player.SmallPoints.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
        TotalHard.text = GameManager.Instance.dummy.player.BigPoints.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
        Star.SetStarLevel(GameManager.Instance.CurrentModel.CurrentTrackComponent.RaceStars);

        BestLapTimeLabel.text = FormatTime(((TimeRace)(GameManager.Instance.CurrentModel.RaceRules)).BestLapTime);
        TotalTimeLabel.text = FormatTime(GameManager.Instance.CurrentModel.RaceRules.Player.Stats.TotalTime);

        GoldTimeLabel.text = FormatTime(((TimeTrialTrackComponent)GameManager.Instance.CurrentModel.CurrentTrackComponent).goldTime);
        SilverTimeLabel.text = FormatTime(((TimeTrialTrackComponent)GameManager.Instance.CurrentModel.CurrentTrackComponent).silverTime);
        BronzeTimeLabel.text = FormatTime(((TimeTrialTrackComponent)GameManager.Instance.CurrentModel.CurrentTrackComponent).bronzeTime);

        // Resetting here makes the 5 s and 15 s windows in Update count from this Show.
        timeStart = Time.realtimeSinceStartup;
        countNr = 15;
        timeSec = 0;
        quitAlready = false;
    }

    private void Update()
    {
		if (!quitAlready)
		{
	        // Real time since Show decides: any key continues after 5 seconds, and after 15
	        // seconds it continues without input.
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
			timeSec += Time.deltaTime;
			// deltaTime is scaled, so comparing the sum with timeScale makes each tick about one
			// real second. At timeScale 0 the label stops, while the real-time deadline above
			// still fires.
			if(timeSec > Time.timeScale)
			{
				if (countDown != null)
				{
					// The first tick shows 15, and each later tick shows one less.
					countDown.text = countNr.ToString();
				}
				countNr --;
				timeSec = 0;
			}
		}
    }

    private string FormatTime(float timeInSeconds)
    {
        // Zero, NaN and infinite times print as dashes instead of a time.
        if (timeInSeconds == 0 || Single.IsNaN(timeInSeconds) || Single.IsInfinity(timeInSeconds))
            return "--:--:--";

        var ts = TimeSpan.FromSeconds(timeInSeconds);
        // Prints minutes, seconds and hundredths, so 83.456 s gives 01:23:45.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
    }
}
