/*
 * Fills a ten-row statistics table from the first ten single-player track components, and only in
 * WhaleApp builds. Each column's labels are gathered from a node's children, so row i of every
 * column must line up with track component i. A negative ShipUsed marks a track with no recorded
 * race, and the ship, place and diamond columns then show a dash.
 */
using UnityEngine;

public class StatsPanel: MonoBehaviour
{
    public GameObject shipsNode;
    public GameObject placeNode;
    public GameObject timeNode;
    public GameObject totalDiamondsNode;

    /// <summary>
    /// The ten-slot arrays are replaced by the labels found in Refresh.
    /// </summary>
    private UILabel[] shipsLabels = new UILabel[10];
    private UILabel[] placeLabels = new UILabel[10];
    private UILabel[] timeLabels = new UILabel[10];
    private UILabel[] totalDiamondsLabels = new UILabel[10];

    private void Start()
    {
        if (GameManager.Instance.GameDeployType == GameType.WhaleApp) 
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        shipsLabels = shipsNode.GetComponentsInChildren<UILabel>();
        placeLabels = placeNode.GetComponentsInChildren<UILabel>();
        timeLabels = timeNode.GetComponentsInChildren<UILabel>();
        totalDiamondsLabels = totalDiamondsNode.GetComponentsInChildren<UILabel>();

        for (int i = 0; i < 10; i++)
        {
            SingleRaceTrackComponent trackComponent = GameManager.Instance.singlePlayer.singleRaceModel.TrackComponents[i];
            if(trackComponent.ShipUsed >= 0)
                shipsLabels[i].SetLocalizedText(GameManager.Instance.ships[trackComponent.ShipUsed].shipName);
            else
                shipsLabels[i].text = "-";

            placeLabels[i].text = trackComponent.ShipUsed >= 0 ? trackComponent.BestPlace.ToString() : "-";
            timeLabels[i].text = RuntimeUtils.FormatTime(trackComponent.BestTotalTime);
            // Winnings are multiplied by 50 for display, for example 3 becomes 150.
            totalDiamondsLabels[i].text = trackComponent.ShipUsed >= 0 ? string.Format("{0}", trackComponent.TotalWinnings * 50) : "-";
        }
    }
}
