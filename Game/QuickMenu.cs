/*
 * In-race settings menu: Refresh copies the GameManager settings onto the checkboxes and sliders,
 * and Start attaches handlers that write each change straight back into the settings. Checkboxes
 * and volume sliders are inverted against the settings, so a checked box means off and a slider at
 * 0 means full volume. The menu also cycles control schemes, maps the sensitivity slider onto the
 * current scheme, and confirms with a popup before quitting the race.
 */
using UnityEngine;

public class QuickMenu : RefreshAfterActivate
{
    public HUDButton InterceptorCloseButton;
	bool show = false;
	
	public UICheckbox EqualizerSwitch;
	public UICheckbox VibrationsSwitch;
	public UICheckbox SoundSwitch;
	public UICheckbox MusicSwitch;
    public UICheckbox ManualAccSwitch;

	public UISlider MusicVolumeSlider;
	public UISlider SoundVolumeSlider;
	
	public HUDButton ControllBtn;
	public UILabel ControllLabel;
	
	public HUDButton ExitToMenu;

    public UISlider SensitivitySlider;
    public PopupWindow Popup;

    public string QuitRaceMessage;
    /// <summary>
    /// Stored so that OnDestroy can remove this same delegate from the settings event; otherwise
    /// the settings would keep calling into this menu's label after it is destroyed.
    /// </summary>
    private Settings.ControlChangeHandler _controlChanged;

	void Awake()
	{
	}

	void OnDestroy()
	{
	    // If Start never ran, _controlChanged is null, and removing a null delegate does nothing.
	    GameManager.Instance.settings.OnControlChangeEvent -= _controlChanged;
	}

	void Start()
	{
	    Refresh();

        // Each checkbox writes the inverse of its state; for example, checking EqualizerSwitch
        // sets IsEqualizer to false.
        EqualizerSwitch.onStateChange += state => GameManager.Instance.settings.IsEqualizer = !state;
        VibrationsSwitch.onStateChange += state => GameManager.Instance.settings.IsVibration = !state;
        SoundSwitch.onStateChange += state => GameManager.Instance.settings.IsSoundOn = !state;
        MusicSwitch.onStateChange += state => GameManager.Instance.settings.IsMusicOn = !state;
        // The volume sliders are inverted too: a slider value of 0.25 stores a volume of 0.75.
        SoundVolumeSlider.onValueChange += val => GameManager.Instance.settings.SoundVolume = 1 - val;
        MusicVolumeSlider.onValueChange += val => GameManager.Instance.settings.MusicVolume = 1 - val;
        ManualAccSwitch.onStateChange += state => GameManager.Instance.settings.ManualAcceleration = !state;

        ControllLabel.SetLocalizedText(GameManager.Instance.settings.CurrentControlScheme.Name);
	    // Sensitivity, in the range 0.3 to 1.0, maps onto a slider range of 0 to 1; a sensitivity
	    // of 0.65 gives (0.65 - 0.3) / 0.7 = 0.5.
	    SensitivitySlider.sliderValue = (GameManager.Instance.settings.CurrentControlScheme.Sensitivity - 0.3f)/0.7f;
        // Moves to the next scheme, then refreshes the label and the slider so the slider shows
        // the new scheme's own sensitivity.
        ControllBtn.OnButtonUp += () =>
	                                  {
	                                      GameManager.Instance.settings.nextControl();
                                          ControllLabel.SetLocalizedText(GameManager.Instance.settings.CurrentControlScheme.Name);
                                          SensitivitySlider.sliderValue = (GameManager.Instance.settings.CurrentControlScheme.Sensitivity - 0.3f) / 0.7f;
	                                  };
        // Keeps the label in step when the scheme changes from elsewhere; the assignment inside +=
        // also stores the lambda for removal in OnDestroy.
        GameManager.Instance.settings.OnControlChangeEvent += _controlChanged = control => ControllLabel.SetLocalizedText(GameManager.Instance.settings.CurrentControlScheme.Name);
	    // This is the inverse of the mapping above: a slider value of 0.5 gives 0.5 * 0.7 + 0.3 =
	    // 0.65.
	    SensitivitySlider.onValueChange += val => GameManager.Instance.settings.CurrentControlScheme.Sensitivity = val*0.7f + 0.3f;

	    ExitToMenu.OnButtonUp += () =>
	                                 {
	                                     // The first callback stops race sound effects, if a
	                                     // player exists, quits the current model, and mutes sound
	                                     // and vibration for now; the second callback puts the UI
	                                     // selection back on the ExitToMenu button.
	                                     Popup.ShowLocalizedPopup(() =>
	                                     {
                                             if (null != RaceSfxPlayer.Instance)
                                             {
                                                 RaceSfxPlayer.Instance.StopPlaying();
                                             }
                                             GameManager.Instance.CurrentModel.quit();
                                             GameManager.Instance.settings.IsSoundTemporaryMuted = true;
                                             GameManager.Instance.settings.IsVibrationTeporaryOff = true;
                                     }, 
                                     () => UICamera.selectedObject = ExitToMenu.gameObject,
                                      QuitRaceMessage, true);
                                  };

        MusicVolumeSlider.steeringByKeys = false;
        SoundVolumeSlider.steeringByKeys = false;

	    // For key navigation, moving right from the equalizer goes to ManualAccSwitch in PC builds
	    // and to VibrationsSwitch in all other builds.
	    if (DeployManager.ValidateTag("PC") || DeployManager.ValidateTag("PC_Japan&Russia"))
	    {
	        var eqbtn = EqualizerSwitch.transform.GetComponent<UIButtonKeys>();
            eqbtn.selectOnRight = ManualAccSwitch.transform.GetComponent<UIButtonKeys>();
	    }
        else
        {
            var eqbtn = EqualizerSwitch.transform.GetComponent<UIButtonKeys>();
            eqbtn.selectOnRight = VibrationsSwitch.transform.GetComponent<UIButtonKeys>();
        }


        if (DeployManager.ValidateTag("WP8"))
        {
            // WP8 builds hide the manual-acceleration switch.
            ManualAccSwitch.gameObject.SetActive(false);
        }
	}

	public void Refresh()
	{
	    EqualizerSwitch.isChecked = !GameManager.Instance.settings.IsEqualizer;
        // Refresh reads the permanent flags (IsPemanentVibrationOn, IsPermanentSoundOn,
        // IsPermanentMusicOn), which are not the properties the handlers write.
        VibrationsSwitch.isChecked = !GameManager.Instance.settings.IsPemanentVibrationOn;
        SoundSwitch.isChecked = !GameManager.Instance.settings.IsPermanentSoundOn;
        MusicSwitch.isChecked = !GameManager.Instance.settings.IsPermanentMusicOn;
        SoundVolumeSlider.sliderValue = 1 - GameManager.Instance.settings.SoundVolume;
        MusicVolumeSlider.sliderValue = 1 - GameManager.Instance.settings.MusicVolume;

		// The vibration switch is shown only on devices that report vibration support.
		VibrationsSwitch.gameObject.SetActive(SystemInfo.supportsVibration);

        ManualAccSwitch.isChecked = !GameManager.Instance.settings.manualAcceleration;
	}

    public void EnableKeys(bool enable)
    {
        // GetComponentsInChildren without arguments skips inactive objects, so controls that are
        // hidden at this moment keep their current enabled state.
        var buttons = transform.GetComponentsInChildren<UIButtonKeys>();
        foreach (var buttonKeys in buttons)
        {
            buttonKeys.enabled = enable;
        }
    }

    /// <summary>
    /// Plays forward or in reverse each UITweener under the target, or under this object when the
    /// target is null, whose tweenGroup matches (0 by default); with no tweens, nothing happens.
    /// </summary>
    void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0)
    {
        var target = tweenTarget == null ? gameObject : tweenTarget;
        UITweener[] tweens = target.GetComponentsInChildren<UITweener>();

        if (tweens.Length > 0)
        {
            bool activated = false;
            for (int i = 0, imax = tweens.Length; i < imax; ++i)
            {
                var tw = tweens[i];

                if (tw.tweenGroup != tweenGroup) continue;

                // If this is the first time calling play, make sure the tween is enabled and at the right place
                if (!activated && !NGUITools.GetActive(target))
                {
                    activated = true;
                    NGUITools.SetActive(target, true);
                }

                tw.Play(forward);
            }
        }
    }
}
