/*
 * Shows a ten-place ranking in which the player's place depends only on how many career cups were
 * finished. The names in EnemyNames fill the other places in order, skipping the player's row,
 * whose place marker is replaced by the star. When the player is ranked, the list scrolls to the
 * star.
 */
using System.Linq;
using UnityEngine;

public class GlobalRanking : RefreshAfterActivate
{
    public string[] EnemyNames;

    public UILabel[] NameLabels;
    public GameObject[] PlaceLabels;
    public GameObject PlayerStar;
    public UIGrid PlaceLabelsGrid;

    public string PlayerColor = "23DF13";
    public string PlayerName = "You";

    void Start()
    {
        this.Refresh();
        OnEnableAction = () => Refresh();
    }

    private void Refresh()
    {
        // Each finished cup moves the player up one place: 3 finished gives place 8, 10 gives
        // place 1, and 0 gives 11, which puts the player outside the list and hides the star.
        int playerPlace = 11 - GameManager.Instance.singlePlayer.career.Cups.Count(model => model.WasFinished);
        var enemyIndex = 0;
        for (int i = 0; i < 10; i++)
        {
            if (playerPlace == i + 1)
            {
                NameLabels[i].text = string.Format("[{0}]{1}[-]", PlayerColor, PlayerName);
                PlaceLabels[i].SetActive(false);
                // Naming the star after the place, e.g. "08", puts it in that position among the
                // grid's children.
                PlayerStar.name = (i + 1).ToString("D2");
            }
            else
            {
                NameLabels[i].text = EnemyNames[enemyIndex];
                PlaceLabels[i].SetActive(true);
                enemyIndex++;
            }
        }
        PlayerStar.SetActive(playerPlace != 11);
        PlaceLabelsGrid.Reposition();

        if (playerPlace != 11)
        {
            ScrollToSelected(PlayerStar);
        }
    }

    private void ScrollToSelected(GameObject slot)
    {
        Vector3 slotWorldPosition = slot.transform.position;
        Vector3 slotScrollViewPosition = PlaceLabelsGrid.transform.parent.InverseTransformPoint(slotWorldPosition);
        // Springs the grid's parent vertically to the negated y of the star, keeping x and z, at
        // strength 13.
        SpringPanel.Begin(PlaceLabelsGrid.transform.parent.gameObject, new Vector3(PlaceLabelsGrid.transform.parent.localPosition.x, -slotScrollViewPosition.y, PlaceLabelsGrid.transform.parent.localPosition.z), 13f);
    }
}
