/*
 * Shows the current cup's name and the top five of its league scoreboard, or hides every row when
 * no cup is current. The player's row is coloured with NGUI colour tags and labelled PlayerName,
 * and a star replaces its place marker.
 */
using UnityEngine;

public class CupRanking : RefreshAfterActivate
{
    public string[] EnemyNames;

    public UILabel[] NameLabels;
    public UILabel[] PointsLabels;
    public GameObject[] PlaceLabels;

    public GameObject PlayerStar;
    public UIGrid PlaceLabelsGrid;
    public string PlayerColor = "23DF13";
    public string PlayerName = "You";

    public UILabel CupNameLabel;

    void Start()
    {
        this.Refresh();
        OnEnableAction = () => Refresh();
    }

    public void Refresh()
    {
        // With no current cup, all five rows and the star are hidden and the cup name is cleared.
        if (GameManager.Instance.singlePlayer.career.CurrentCup == null)
        {
            for (int i = 0; i < 5; i++)
            {
                PlaceLabels[i].SetActive(false);
                PointsLabels[i].gameObject.SetActive(false);
                NameLabels[i].gameObject.SetActive(false);
            }
            PlayerStar.SetActive(false);
            CupNameLabel.text = string.Empty;
            return;
        }

        CupNameLabel.SetLocalizedText(GameManager.Instance.singlePlayer.career.CurrentCup.cupName);
        // Sorted before reading, so scoreboard index 0 is first place and the first five entries
        // are the top five.
        GameManager.Instance.singlePlayer.career.CurrentCup.league.sortScores();
        var scores = GameManager.Instance.singlePlayer.career.CurrentCup.league.Scoreboard;

        PlayerStar.SetActive(false);
        for (int i = 0; i < 5; i++)
        {
            PointsLabels[i].gameObject.SetActive(true);
            NameLabels[i].gameObject.SetActive(true);
            // The player's row is found by matching the profile name against the player's name.
            if (scores[i].getProfileName().Equals(GameManager.Instance.dummy.player.name))
            {
                NameLabels[i].text = string.Format("[{0}]{1}[-]", PlayerColor, PlayerName);
                PlaceLabels[i].SetActive(false);
                // Naming the star after the place, e.g. "03" for third, puts it in that position
                // among the grid's children.
                PlayerStar.name = (i + 1).ToString("D2");
                PlayerStar.SetActive(true);

                PointsLabels[i].text = string.Format("[{0}]{1}[-]", PlayerColor, scores[i].LeaguePoints.ToString());
            }
            else
            {
                NameLabels[i].text = scores[i].getProfileName();
                PlaceLabels[i].SetActive(true);
                // Other rows use "N0" grouping outside Mobile builds, e.g. 12500 becomes "12,500".
                PointsLabels[i].text = scores[i].LeaguePoints.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
            }
            
        }
        PlaceLabelsGrid.Reposition();


    }
}
