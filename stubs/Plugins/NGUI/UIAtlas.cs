// Stand-in for NGUI's UIAtlas (NGUI UI library): the list of the sprites that an atlas holds, by
// name; there is no texture.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [Serializable]
    public class Sprite
    {
        public string name = "";
    }

    public List<Sprite> spriteList = new List<Sprite>();
}
