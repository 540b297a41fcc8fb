/*
 * Drives a graphics quality setting: each release of the setting button moves the choice one step
 * through the Actions values and shows it on the label. Nothing is applied until the interceptor
 * button is pressed, which signals the settings are hiding. On that press, if the choice changed,
 * a popup appears whose callback applies the choice through the static InvokeAction. InvokeAction
 * either sets a fixed quality level, restores the stored benchmark result, or asks GameManager to
 * run the benchmark. OnEnable picks the starting choice and subscribes both button events;
 * OnDisable unsubscribes them.
 */
using System;
using UnityEngine;

public class GraphicsQualityMenu : MonoBehaviour {
    public HUDButton SettingBtn;
    public UILabel SettinglLabel;
    public bool isLabelLocalized;
    public HUDButton interceptor;
    public InfoWindow InfoWindow;
    public string popupGraphicsChangedText = "Graphic quality changed";
    public string popupWillBenchmarkChangesText = "The game will now benchmark for graphics level";
    public bool isPopupLocalized;

    /// <summary>
    /// Reads and writes the current quality level in the shared game settings; every InvokeAction
    /// branch that picks a level goes through this setter.
    /// </summary>
    private static QualityManager.QualityLevel ActiveQuality {
        get {
            return GameManager.Instance.settings.QualityManager.CurrentQualityLevel;
        }
        set {
            GameManager.Instance.settings.QualityManager.CurrentQualityLevel = value;
        }
    }

    /// <summary>
    /// Cleared on every enable and set on any setting button release, so hiding an untouched menu
    /// shows no popup.
    /// </summary>
    private bool settingsChanged;

    private Actions action;

    public enum Actions {
        Default, Detect_Settings, Low, Medium, High, Next_Gen
    }

    private void OnEnable() {
        SetBaseAction();
        settingsChanged = false;
        SetLabelText();
        interceptor.OnButtonDown += WhenSettingsAreHiding;
        SettingBtn.OnButtonUp += OnSettingChanged;
    }

    /// <summary>
    /// Default stands for "use the benchmarked level" and is kept only when the active quality
    /// equals the stored benchmark result. Otherwise the active level maps to its named action.
    /// Example: benchmark High, active Medium gives Medium; active High gives Default. No benchmark
    /// saved also maps the active level. A level matching none of the four cases leaves Default.
    /// Detect_Settings is never chosen here.
    /// </summary>
    private void SetBaseAction() {
        var benchmarkedQuality = QualityManager.LoadBenchmarkedQuality();
        action = Actions.Default;
        if(benchmarkedQuality == null || ActiveQuality != benchmarkedQuality.Value) {
            switch(ActiveQuality) {
                case QualityManager.QualityLevel.Low:
                    action = Actions.Low;
                    break;
                case QualityManager.QualityLevel.Medium:
                    action = Actions.Medium;
                    break;
                case QualityManager.QualityLevel.High:
                    action = Actions.High;
                    break;
                case QualityManager.QualityLevel.VeryHigh:
                    action = Actions.Next_Gen;
                    break;
            }

        }
    }

    private void OnDisable() {
        if(null != interceptor) {
            interceptor.OnButtonDown -= WhenSettingsAreHiding;
        }
        if(null != SettingBtn) {
            SettingBtn.OnButtonUp -= OnSettingChanged;
        }
    }

    private void OnSettingChanged() {
        Debug.Log("GraphicsQualityMenu settings changed");
        settingsChanged = true;
        // Relies on enum declaration order: Default, Detect_Settings, Low, Medium, High, Next_Gen,
        // then back to Default.
        action = action == Actions.Next_Gen ? Actions.Default : action + 1;
        SetLabelText();
    }

    private void WhenSettingsAreHiding() {
        if(settingsChanged) {
            // The choice is applied, and the window hidden, only inside the popup's callback, not
            // when the menu hides.
            InfoWindow.ShowPopup(() => {
                InvokeAction(action);
                InfoWindow.Hide();
            }, GetPopupText(), "OK");
        }
    }

    /// <summary>
    /// Underscores become spaces, so Next_Gen shows as "Next Gen"; when isLabelLocalized is set
    /// this string is also the localization key.
    /// </summary>
    private string NameOf(Actions action) {
        string name = action.ToString().Replace("_", " ");

        return name;
    }
    /// <summary>
    /// Only Detect_Settings gets the benchmark text; every other choice, including Default, uses
    /// the generic changed text.
    /// </summary>
    private string DescriptionOf(Actions action) {
        string desc = popupGraphicsChangedText;
        if(action == Actions.Detect_Settings) {
            desc = popupWillBenchmarkChangesText;
        }
        return desc;
    }

    private void SetLabelText() {
        if(isLabelLocalized) {
            SettinglLabel.SetLocalizationFont();
            SettinglLabel.SetLocalizedText(NameOf(action));
        } else {
            SettinglLabel.text = NameOf(action);
        }
    }


    /// <summary>
    /// Static, so it can be called without a menu instance. Default logs and changes nothing when
    /// no benchmark result is stored.
    /// </summary>
    public static void InvokeAction(Actions action) {
        switch(action) {
            case Actions.Default:
                var benchmarkedQuality = QualityManager.LoadBenchmarkedQuality();
                if(benchmarkedQuality == null) {
                    Debug.Log("Benchmark nie zapisal zadnych ustawien.");
                    return;
                }
                ActiveQuality = benchmarkedQuality.Value;
                break;
            case Actions.Detect_Settings:
                GameManager.Instance.LoadBenchmark();
                break;
            case Actions.Low:
                ActiveQuality = QualityManager.QualityLevel.Low;
                break;
            case Actions.Medium:
                ActiveQuality = QualityManager.QualityLevel.Medium;
                break;
            case Actions.High:
                ActiveQuality = QualityManager.QualityLevel.High;
                break;
            case Actions.Next_Gen:
                ActiveQuality = QualityManager.QualityLevel.VeryHigh;
                break;
        }
    }

    /// <summary>
    /// The description string doubles as the localization key when isPopupLocalized is set, so
    /// editing the default texts changes the lookup.
    /// </summary>
    private string GetPopupText() {
        var text = DescriptionOf(action);
        if(isPopupLocalized) {
            text = Localization.instance.Get(text);
        }
        return text;
    }
}
