/*
 * Shows the current control scheme's name and sensitivity, lets the player cycle schemes with a
 * button and tune sensitivity with a slider, and writes changes straight into the shared settings.
 * Start wires every handler, and the control-change handler is kept in a field so OnDestroy can
 * remove that same delegate.
 */
using UnityEngine;

public class ControllMenu : MonoBehaviour {
    public HUDButton ControllBtn;
    public UILabel ControllLabel;
    public UISlider SensitivitySlider;
    /// <summary>
    /// Holds the exact delegate subscribed in Start, because unsubscribing needs that same
    /// instance.
    /// </summary>
    private Settings.ControlChangeHandler _controlChanged;

    private void Start() {
        ControllLabel.SetLocalizedText(GameManager.Instance.settings.CurrentControlScheme.Name);
        // Maps sensitivity in 0.3 to 1.0 onto slider 0 to 1, e.g. 0.65 gives 0.5.
        SensitivitySlider.sliderValue = (GameManager.Instance.settings.CurrentControlScheme.Sensitivity - 0.3f) / (1.0f - 0.3f);
        ControllBtn.OnButtonUp += () => {
            // The label and slider are refreshed after switching, so they show the new scheme's
            // own sensitivity.
            GameManager.Instance.settings.nextControl();
            ControllLabel.SetLocalizedText(GameManager.Instance.settings.CurrentControlScheme.Name);
            SensitivitySlider.sliderValue = (GameManager.Instance.settings.CurrentControlScheme.Sensitivity - 0.3f) / (1.0f - 0.3f);
        };
        SensitivitySlider.onValueChange += val => {
            // Inverse mapping: slider 0 gives 0.3 and 1 gives 1.0.
            GameManager.Instance.settings.CurrentControlScheme.Sensitivity = val * (1.0f - 0.3f) + 0.3f;
        };
        // Keeps the label in step when the scheme changes from elsewhere.
        GameManager.Instance.settings.OnControlChangeEvent += _controlChanged = control => {
            ControllLabel.SetLocalizedText(GameManager.Instance.settings.CurrentControlScheme.Name);
        };
    }

    private void OnDestroy() {
        // If Start never ran, the field is null, and removing null from an event does nothing.
        GameManager.Instance.settings.OnControlChangeEvent -= _controlChanged;
    }
}
