// Stand-in for NGUI's UIInput (NGUI UI library): keeps the text typed into it.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public string text = "";
}
