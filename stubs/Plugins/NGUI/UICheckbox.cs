// Stand-in for NGUI's UICheckbox (NGUI UI library): keeps its state, flips it on a click and
// tells onStateChange when it changes.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public OnStateChange onStateChange;

    [SerializeField] private bool mChecked = true;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (mChecked == value) return;
            mChecked = value;
            if (onStateChange != null) onStateChange(value);
        }
    }

    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }
}
