// Stand-in for NGUI's UISlider (NGUI UI library), as the game's copy of it: keeps its value (0 to
// 1), tells onValueChange when it changes, and while selected moves with the left and right arrow
// keys unless steeringByKeys is off.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public delegate void OnValueChange(float val);

    public OnValueChange onValueChange;

    /// <summary>The game's addition: whether the arrow keys move the slider.</summary>
    public bool steeringByKeys = true;

    [SerializeField] private float rawValue = 1f;

    public float sliderValue
    {
        get { return rawValue; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (rawValue == val) return;
            rawValue = val;
            if (onValueChange != null) onValueChange(val);
        }
    }

    /// <summary>An arrow key moves the value by an eighth of the range.</summary>
    void OnKey(KeyCode key)
    {
        if (!enabled || !steeringByKeys) return;
        if (key == KeyCode.LeftArrow) sliderValue -= 0.125f;
        else if (key == KeyCode.RightArrow) sliderValue += 0.125f;
    }
}
