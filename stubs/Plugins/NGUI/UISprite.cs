// Stand-in for NGUI's UISprite (NGUI UI library): keeps its atlas and sprite name; nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
    public UIAtlas atlas { get; set; }
    public string spriteName = "";
}
