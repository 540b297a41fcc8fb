/*
 * While its slider is the current UI selection, a held shoulder button moves the slider value by
 * 0.01 each frame, and reverse swaps the two directions. The buttons used depend on the active
 * control scheme.
 */
using UnityEngine;

public class UISliderSteeringByKeys : MonoBehaviour
{

    public UISlider slider;

    public bool reverse;

    // Use this for initialization
    void Start()
    {
        // Falls back to a UISlider on the same object when none is set in the inspector.
        if (slider == null)
        {
            slider = GetComponent<UISlider>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // With no slider found, Update does nothing.
        if (slider == null)
        {
            return;
        }

        // Input is read only while the slider holds the UI selection, so other sliders are not
        // moved.
        if (UICamera.selectedObject == slider.gameObject)
        {
            if (GameManager.Instance.settings.CurrentControlScheme is PadControllerControlMac)
            {
                // The Mac pad scheme uses JoystickButton13 to lower the value and 14 to raise it.
                // The step is applied once per frame, so at 60 fps one second of holding moves the
                // value by about 0.6, and holding both buttons cancels out.
                if (Dallara_Input.GetKey(KeyCode.JoystickButton13))
                {
                    if (!reverse)
                    {
                        slider.sliderValue -= 0.01f;
                    }
                    else
                    {
                        slider.sliderValue += 0.01f;                        
                    }
                }
                if (Dallara_Input.GetKey(KeyCode.JoystickButton14))
                {
                    if (!reverse)
                    {
                        slider.sliderValue += 0.01f;
                    }
                    else
                    {
                        slider.sliderValue -= 0.01f;
                    }
                }
            }
            else
            {
                // All other schemes use JoystickButton4 to lower the value and 5 to raise it,
                // swapped when reverse is set.
                if (Dallara_Input.GetKey(KeyCode.JoystickButton4))
                {
                    if (!reverse)
                    {
                        slider.sliderValue -= 0.01f;
                    }
                    else
                    {
                        slider.sliderValue += 0.01f;
                    }
                }
                if (Dallara_Input.GetKey(KeyCode.JoystickButton5))
                {
                    if (!reverse)
                    {
                        slider.sliderValue += 0.01f;
                    }
                    else
                    {
                        slider.sliderValue -= 0.01f;
                    }
                }
            }
        }
    }
}
