// Stand-in for NGUI's UIInput (NGUI UI library): keeps the text typed into it. While it is the
// selected object, UICamera.inputHasFocus is true.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public string text = "";
}
