/*
 * A playlist row button that shows or hides its highlight sprite and switches the name label
 * between the on and off colors; the length label is left unchanged.
 */
using UnityEngine;

public class PlaylistTrackHighlight : HUDButton {
    public Color HighlightOnLabelColor;
    public Color HighlightOffLabelColor;
    public UILabel TrackNameLabel;
    public UILabel TrackLenghtLabel;
    public GameObject HighlightSprite;

    public void SetHighlight(bool highlight) {
        HighlightSprite.gameObject.SetActive(highlight);
        TrackNameLabel.color = highlight ? HighlightOnLabelColor : HighlightOffLabelColor;
    }
}
