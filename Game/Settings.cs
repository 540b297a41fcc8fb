/*
 * Holds the player's audio, vibration, equalizer, control and login preferences, loading them in
 * init and saving changes to the persistent values through PreferencesWrapper. Most persisting
 * setters store the field, save it under a fixed key and then notify any delegate or event
 * subscriber; ManualAcceleration saves without notifying. Audio and vibration keep a permanent
 * flag plus a temporary one, and the public getters report on only when the first is set and the
 * second is not. init also fills the control list for the running platform, restores the chosen
 * index and initialises every control; after that, CurrentControl, nextControl, prevControl and
 * SetPadToActive switch between them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Settings
{
	#region events

	public event EventHandler RememberPasswordChanged;
	public event EventHandler AutoLoginChanged;
	public event EventHandler SavedLoginChanged;
	public event EventHandler SavedPasswordChanged;
    #endregion
		
	#region delegates
	
	public delegate void SoundSwitchHandler( bool isOn );		
	public SoundSwitchHandler OnSoundSwitchEvent;
	public delegate void MusicSwitchHandler( bool isOn );	
	public MusicSwitchHandler OnMusicSwitchEvent;	
	public delegate void EqualizerSwitchHandler( bool isOn );	
	public EqualizerSwitchHandler OnEqualizerSwitchEvent;	
	public delegate void VibrationSwitchHandler( bool isOn );	
	public VibrationSwitchHandler OnVibrationSwitchEvent;	
	public delegate void MusicVolumeHandler( float volume );	
	public MusicVolumeHandler OnMusicVolumeEvent;	
	public delegate void SoundVolumeHandler( float volume );	
	public SoundVolumeHandler OnSoundVolumeEvent;	
	public delegate void ControlChangeHandler( IControl control );	
	public ControlChangeHandler OnControlChangeEvent;
	
	#endregion

	#region music & sound parameters
	
	public bool isMusicOn;

	/// <summary>
	/// Temporary mutes are never saved and are cleared by ResetTemporaryMute, which init calls.
	/// </summary>
	bool isMusicTeporaryMuted;
	
	public bool isSoundOn;

	bool isSoundTeporaryMuted;
	
	
	
	
	/// <summary>
	/// Volume denominator
	/// </summary>
	public float MusicVolumeDenominator = 10f;

	public float musicVolume;
	
	public float soundVolume;	
	
	/// <summary>
	/// Private but serialized, so the values can be set in the inspector while code reads them
	/// through the read-only priority properties.
	/// </summary>
	[SerializeField]
	private int enemyShipSoundPriority = 200;
	[SerializeField]
	private int playerShipSoundPriority = 10;
	[SerializeField]
	private int voicesSoundPriority = 15;

    #endregion
	
	#region Equalizer
	public bool isEqualizer;
	#endregion
	
	#region Vibrations
	public bool isVibration;
	
	bool isVibrationTeporaryOff;

	#endregion
			
	#region Control
	/// <summary>
	/// Index into controls; the CurrentControl setter accepts only values inside the list.
	/// </summary>
	private int currentControl = 0;
	[HideInInspector]
	public List<IControl> controls = new List<IControl>();
	
	public bool manualAcceleration;
	
	public QualityManager QualityManager;
	#endregion

	private string lastSoundMutedStackTrace = String.Empty;
	
	public bool rememberPassword;
	public bool autoLogin;
	public string savedLogin;
	public string savedPassword;
	
	#region services
	public void init(){
		this.isMusicOn = PreferencesWrapper.loadBoolPropery( "isMusicOn" , true);			
		this.isSoundOn = PreferencesWrapper.loadBoolPropery( "isSoundOn" , true);
		this.isEqualizer = PreferencesWrapper.loadBoolPropery( "isEqualizer" , true);
		this.isVibration = PreferencesWrapper.loadBoolPropery( "isVibration" , true);
		
		this.musicVolume = PreferencesWrapper.loadFloatPropery( "musicVolume" , 0.5f );
		this.soundVolume = PreferencesWrapper.loadFloatPropery( "soundVolume" , 0.5f );
        
		// Temporary states start cleared on each init, whatever they were before.
		ResetTemporaryMute();
		
		// The key must match the one RememberPassword's setter writes, spelling included.
		rememberPassword = PreferencesWrapper.loadBoolPropery("rememerPassword", true);
		autoLogin = PreferencesWrapper.loadBoolPropery("autoLogin", true);
		savedLogin = PreferencesWrapper.loadStringPropery("savedLogin", String.Empty);
		savedPassword = PreferencesWrapper.loadStringPropery("savedPassword", String.Empty);

        // Mobile platforms get the touch-based schemes, with the accelerometer scheme first only
        // when the device has an accelerometer.
        if (Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.BlackBerryPlayer)
        {
			
			if(SystemInfo.supportsAccelerometer) {
				controls.Add(new AccelerometerControl());
			}
			
			controls.Add(new ButtonControl());
			controls.Add(new ButtonLeftControl());
			controls.Add(new ButtonRightControl());
			controls.Add(new FloatingJoyLeftControl());
			controls.Add(new FloatingJoyRightControl());

            if (Application.platform == RuntimePlatform.Android)
			    controls.Add(new DallaraAndroidControl());
			
		}
	
		// Desktop players and editors get the keyboard scheme plus a pad scheme, using the Mac
		// variant on macOS.
		if( Application.platform == RuntimePlatform.LinuxPlayer 
            || Application.platform == RuntimePlatform.OSXEditor
            || Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.WindowsPlayer )
		{
			controls.Add(new KeyboardControl());

            if (Application.platform == RuntimePlatform.OSXEditor 
                || Application.platform == RuntimePlatform.OSXPlayer)
            {
                controls.Add(new PadControllerControlMac());
            }
            else
            {
                controls.Add(new PadControllerControl());
            }
		}
		
		// Writes the field directly, so restoring the saved index neither saves it again nor fires
		// OnControlChangeEvent.
		currentControl = PreferencesWrapper.loadIntPropery("currentControl");
		// Example: index 5 saved on a device with 7 schemes and loaded on one with 4 falls back to
		// 0, and that reset goes through the setter, so it is saved and announced.
		if(CurrentControl >= controls.Count){
			CurrentControl = 0;
		}
		
		// Every scheme is initialised, not just the selected one.
		foreach(IControl control in controls){
			control.init();
		}
		
		manualAcceleration = PreferencesWrapper.loadBoolPropery("controlManualAcceleration", false);
		
		// QualityManager must already be assigned, since init calls it without a check.
		this.QualityManager.Init();
	}
	
	#endregion
	
	#region Control related stuff
	
		
	public IControl CurrentControlScheme
	{
		get{
			// Indexes the list directly, so at least one control must exist.
			return controls[currentControl];
		}
	}
	
	/// <summary>
	/// Takes control scheme (control map) number from settings
	/// </summary>
	public int CurrentControl
	{
		get{ return currentControl; }
		set{	
			// Out-of-range values are ignored silently: nothing is saved and no event fires.
			if( value >= 0 && value < controls.Count )
			{
				currentControl = value;				
				PreferencesWrapper.savePropery("currentControl", value);
				if(OnControlChangeEvent != null){
					OnControlChangeEvent(controls[value]);
				}
			}
		}
	}
	
	public bool RememberPassword
	{
		get { return rememberPassword; }
		set 
		{ 
			rememberPassword = value;
			PreferencesWrapper.savePropery("rememerPassword", value);
            OnRememberPasswordChanged(System.EventArgs.Empty);
		}
	}
	
	public bool AutoLogin
	{
		get { return autoLogin; }
		set 
		{ 
			autoLogin = value;
			PreferencesWrapper.savePropery("autoLogin", value);
            OnAutoLoginChanged(System.EventArgs.Empty);
		}
	}
	
	public string SavedLogin
	{
		get { return savedLogin; }
		set 
		{ 
			savedLogin = value;
			PreferencesWrapper.savePropery("savedLogin", value);
            OnSavedLoginChanged(System.EventArgs.Empty);
		}
	}
	
	public string SavedPassword
	{
		get { return savedPassword; }
		set 
		{ 
			savedPassword = value;
			PreferencesWrapper.savePropery("savedPassword", value);
            OnSavedPasswordChanged(System.EventArgs.Empty);
		}
	}
	
	/// <summary>
	/// Allows to use manual accelearation
	/// </summary>
	public bool ManualAcceleration
	{
		get{ return manualAcceleration; }
		set{ 
			manualAcceleration = value;
			PreferencesWrapper.savePropery("controlManualAcceleration", value);
		}
	}
	
	/// <summary>
	/// manages pad controller
	/// </summary>
	/// <param name="active"></param>
	private int prevControllsIdx = 0;
	public void SetPadToActive(bool active)
	{
		if(active)
		{
			// Switches to the first pad scheme in the list, Windows or Mac, unless a pad scheme is
			// already active; when the list has no pad scheme, nothing changes.
			if(!(CurrentControlScheme is PadControllerControl) && !(CurrentControlScheme is PadControllerControlMac)){
				for(byte i = 0 ; i < controls.Count; i ++){
					if(controls[i] is PadControllerControl || controls[i] is PadControllerControlMac){
						CurrentControl = i;
						break;
					}
				}
			}
		}
		else
		{
			if(CurrentControlScheme is PadControllerControl || CurrentControlScheme is PadControllerControlMac){
				// Leaving a pad scheme moves to the next one in order, including nextControl's
				// skipping of unavailable pads.
				nextControl();
			}
		}
	}
	
	private PadControllerControl padController;
    [HideInInspector]
    public bool dallaraAndroidPadConnected = false;
	
	public void nextControl()
	{
		// Example: with 4 controls at index 3, the next index wraps to 0.
		if(CurrentControl + 1 >= controls.Count)
		{
			CurrentControl = 0;		
		}
		else
		{
			CurrentControl++;
		}
		
		// A pad scheme is skipped by recursing onward when the input system reports no joystick
		// names.
		if(CurrentControlScheme is PadControllerControl || CurrentControlScheme is PadControllerControlMac)
		{
			string[] names = Input.GetJoystickNames();
			if(names.Length == 0)
			{
				nextControl();
			}			
		}
		
		// The Dallara scheme is skipped the same way unless dallaraAndroidPadConnected has been
		// set.
		if(CurrentControlScheme is DallaraAndroidControl)
		{
		    if (!dallaraAndroidPadConnected)
				nextControl();  
		}
	}
	
	public void prevControl()
	{
		// Example: at index 0 with 4 controls this goes to 3; unlike nextControl, no scheme is
		// skipped here.
		if(CurrentControl - 1 < 0)
		{
			CurrentControl = controls.Count - 1;		
		}
		else
		{
			CurrentControl--;
		}		
	}
	
	#endregion
	
	#region Equalizer methods
	/// <summary>
	/// Equalizer service
	/// </summary>
	public bool IsEqualizer
	{
		get { return isEqualizer; }
		set{ 
			isEqualizer = value; 
			PreferencesWrapper.savePropery("isEqualizer", value);
			
			if(OnEqualizerSwitchEvent != null){
				OnEqualizerSwitchEvent(value);
			}
		}
	}
	#endregion	
	
	#region MUSIC services
	/// <summary>
	/// Music on/off service
	/// </summary>
	public bool IsMusicOn
	{
		// Example: music that is enabled but temporarily muted reads as off here, while
		// IsPermanentMusicOn still reads true.
		get{ return isMusicOn && !isMusicTeporaryMuted; }
		set{ 
			// Only the permanent flag changes, and subscribers receive the assigned value, not the
			// combined state the getter returns.
			isMusicOn = value; 
			PreferencesWrapper.savePropery("isMusicOn", value);
			
			if(OnMusicSwitchEvent != null){
				OnMusicSwitchEvent(value);
			}
		}
	}
	
	public bool IsPermanentMusicOn{
		get{ return isMusicOn; }
	}
	
	public bool IsMusicTemporaryMuted{
		get{ return isMusicTeporaryMuted; }
		set{ isMusicTeporaryMuted = value;}
	}

    #endregion
	
	#region SOUND services
	/// <summary>
	/// Sound on/off service
	/// </summary>
	public bool IsSoundOn
	{
		get
        {
			return isSoundOn && !isSoundTeporaryMuted; 
		}
		set{ 
			Debug.Log(String.Format("Sound is set to {0}", value));
			isSoundOn = value;
			PreferencesWrapper.savePropery("isSoundOn", value);
			
			if(OnSoundSwitchEvent != null)
            {
				OnSoundSwitchEvent(value);
			}
		}
	}
		
	public bool IsPermanentSoundOn{
		get{ return isSoundOn; }
	}
	
	public bool IsSoundTemporaryMuted{
		get { return this.isSoundTeporaryMuted; }
		set
        {
            // Records the caller's stack trace on every assignment, whether it mutes or unmutes.
            lastSoundMutedStackTrace = StackTraceUtility.ExtractStackTrace();
            isSoundTeporaryMuted = value;
        }
	}
    #endregion
	
	#region VIBRATIONS services
	/// <summary>
	/// Vibration on/off service
	/// </summary>
	public bool IsVibration
	{
		// Combines the flags as for sound and music: on only when enabled and not temporarily off.
		get{ return isVibration && !isVibrationTeporaryOff; }
		set{ 
			isVibration = value; 
			PreferencesWrapper.savePropery("isVibration", value);
			
			if(OnVibrationSwitchEvent != null){
				OnVibrationSwitchEvent(value);
			}
		}
	}
	
	public bool IsPemanentVibrationOn{
		get{ return isVibration; } 
	}
	
	public bool IsVibrationTeporaryOff{
		get{ return isVibrationTeporaryOff; }
		set{ isVibrationTeporaryOff = value; }
	}
	#endregion

    public int EnemySoundPriority
    {
        get { return enemyShipSoundPriority; }
    }

    public int PlayerSoundPriority
    {
        get { return playerShipSoundPriority; }
    }


    public int VoicesSoundPriority
    {
        get { return voicesSoundPriority; }
    }

	/// <summary>
	/// Clears only the temporary states; the saved permanent flags stay as they are.
	/// </summary>
	public void ResetTemporaryMute ()
	{
		//HANDLE VIBRATION SWITCH
		this.isVibrationTeporaryOff = false;
		
		//HANDLE SOUND SWITCH
		this.isSoundTeporaryMuted = false;
		
		//HANDLE MUSIC SWITCH
		this.isMusicTeporaryMuted = false;
	}
	
	#region Music/Sound volume services
	public float MusicVolume
	{
		get{ return musicVolume; }
		set{ 
			// Values are stored and saved as given, with no clamping to a range.
			musicVolume = value;
			PreferencesWrapper.savePropery("musicVolume", value);
			
			if(OnMusicVolumeEvent != null){
				OnMusicVolumeEvent(value);
			}
		}
	}
	
	public float SoundVolume
	{
		get{ return soundVolume; }
		set{ 
			soundVolume = value;
			PreferencesWrapper.savePropery("soundVolume", value);
			
			if(OnSoundVolumeEvent != null){
				OnSoundVolumeEvent(value);
			}
		}
	}	
	#endregion

    protected virtual void OnRememberPasswordChanged(System.EventArgs e)
    {
        // Copying the handler first keeps the null check and the call on the same subscriber list.
        var handler = RememberPasswordChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }
    protected virtual void OnAutoLoginChanged(System.EventArgs e)
    {
        var handler = AutoLoginChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }
    protected virtual void OnSavedLoginChanged(System.EventArgs e)
    {
        var handler = SavedLoginChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }
    protected virtual void OnSavedPasswordChanged(System.EventArgs e)
    {
        var handler = SavedPasswordChanged;
        if (handler != null)
        {
            handler(this, e);
        }
    }
}
