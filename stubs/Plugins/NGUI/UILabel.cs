// Stand-in for NGUI's UILabel (NGUI UI library): keeps its text and font; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
    public string text = "";
    public UIFont font { get; set; }

    /// <summary>The printed size in units of the font size. No font is loaded, so every character
    /// counts as one square of the font size: the longest line's length by the number of lines.</summary>
    public Vector2 relativeSize
    {
        get
        {
            string[] lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
            return new Vector2(longest, lines.Length);
        }
    }
}
