// Stand-in for NGUI's UIFont (NGUI UI library): a bitmap font that labels print with. Nothing is
// drawn, so it holds nothing.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
