/*
 * Colors the star sprite by level: 1 bronze, 2 silver, 3 gold; any other value, including 0,
 * negatives or above 3, gets NoStarColor.
 */
using UnityEngine;

public class RaceStar : MonoBehaviour {
    public UISprite StarSprite;
    public Color NoStarColor;
    public Color BronzeStarColor;
    public Color SilverStarColor;
    public Color GoldStarColor;

    public void SetStarLevel(int level) {
        switch (level) {
            case 1:
                SetStarColor(BronzeStarColor);
                break;
            case 2:
                SetStarColor(SilverStarColor);
                break;
            case 3:
                SetStarColor(GoldStarColor);
                break;
            default:
                SetStarColor(NoStarColor);
                break;
        }
    }

    private void SetStarColor(Color color) {
        StarSprite.color = color;
    }
}
