/*
 * Marks a race entry as current by showing the highlight sprite and swapping the name label's
 * colour; CupRacesWindow calls it for every entry it builds.
 */
using UnityEngine;

public class CupRaceHighlihtSlot : MonoBehaviour
{
    public UISprite Highlight;
    public UILabel RaceNameLabel;

	public Color HighlightOnLabelColor;
	public Color HighlightOffLabelColor;

    

    public void SetHighlight(bool highlight)
    {
        if (highlight)
        {
            Highlight.gameObject.SetActive(true);
            RaceNameLabel.color = HighlightOnLabelColor;
        }
        else
        {
            Highlight.gameObject.SetActive(false);
            RaceNameLabel.color = HighlightOffLabelColor;
        }
    }
}
