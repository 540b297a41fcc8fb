/*
 * Binds the settings screen controls to the shared game settings. Start copies each setting into
 * its checkbox or slider, then subscribes handlers that write changes back. Every control is
 * inverted: a checked box means the setting is off, and a slider at 1 means volume 0. Start also
 * hides the vibration box on devices without vibration and picks the equalizer's right-key
 * neighbour by deploy tag. It also hides the manual acceleration box on the WP8 tag.
 */
using UnityEngine;

public class SettingsMenu : MonoBehaviour {
    public UICheckbox EqualizerSwitch;
    public UICheckbox VibrationsSwitch;
    public UICheckbox SoundSwitch;
    public UICheckbox MusicSwitch;

    public UISlider MusicVolumeSlider;
    public UISlider SoundVolumeSlider;
    public UICheckbox ManualAccSwitch;


    private void Start() {
        // Example of the inversion: IsEqualizer true leaves the box unchecked, and checking it
        // stores false. Music volume 0.8 puts the slider at 0.2; moving it to 0.3 stores 0.7.
        EqualizerSwitch.isChecked = !GameManager.Instance.settings.IsEqualizer;
        VibrationsSwitch.isChecked = !GameManager.Instance.settings.IsVibration;
        // These two boxes start from IsPermanentSoundOn and IsPermanentMusicOn, while their
        // handlers below write IsSoundOn and IsMusicOn.
        SoundSwitch.isChecked = !GameManager.Instance.settings.IsPermanentSoundOn;
        MusicSwitch.isChecked = !GameManager.Instance.settings.IsPermanentMusicOn;
        SoundVolumeSlider.sliderValue = 1 - GameManager.Instance.settings.SoundVolume;
        MusicVolumeSlider.sliderValue = 1 - GameManager.Instance.settings.MusicVolume;
        VibrationsSwitch.gameObject.SetActive(SystemInfo.supportsVibration);
        ManualAccSwitch.isChecked = !GameManager.Instance.settings.ManualAcceleration;
        // Handlers are added only after the initial values are set, so those assignments cannot
        // trigger them.
        EqualizerSwitch.onStateChange += state => {
            GameManager.Instance.settings.IsEqualizer = !state;
        };
        VibrationsSwitch.onStateChange += state => {
            GameManager.Instance.settings.IsVibration = !state;
        };
        SoundSwitch.onStateChange += state => {
            GameManager.Instance.settings.IsSoundOn = !state;
        };
        MusicSwitch.onStateChange += state => {
            GameManager.Instance.settings.IsMusicOn = !state;
        };
        SoundVolumeSlider.onValueChange += val => {
            GameManager.Instance.settings.SoundVolume = 1 - val;
        };
        MusicVolumeSlider.onValueChange += val => {
            GameManager.Instance.settings.MusicVolume = 1 - val;
        };
        MusicVolumeSlider.steeringByKeys = false;
        SoundVolumeSlider.steeringByKeys = false;
        ManualAccSwitch.onStateChange += state => {
            GameManager.Instance.settings.ManualAcceleration = !state;
        };
        // On PC tags, right from the equalizer goes to the manual acceleration box; otherwise it
        // goes to the vibration box.
        if(DeployManager.ValidateTag("PC") || DeployManager.ValidateTag("PC_Japan&Russia")) {
            var equalizerKeys = EqualizerSwitch.transform.GetComponent<UIButtonKeys>();
            equalizerKeys.selectOnRight = ManualAccSwitch.transform.GetComponent<UIButtonKeys>();
        } else {
            var equalizerKeys = EqualizerSwitch.transform.GetComponent<UIButtonKeys>();
            equalizerKeys.selectOnRight = VibrationsSwitch.transform.GetComponent<UIButtonKeys>();
        }
        if(DeployManager.ValidateTag("WP8")) {
            ManualAccSwitch.gameObject.SetActive(false);
        }
    }
}
