/*
 * Drives the race chase camera. Each LateUpdate eases its offset, up vector, look-at point, roll
 * and field of view toward the active RaceCameraSettings in current, then adds shake and updates
 * motion blur and vignetting. changeFov swaps current when the ship's movement mode changes, and
 * starts or stops the speedup particles and nitro shake. setFollowedObject has to run first, since
 * LateUpdate skips frames with no followedObject and reads current. Quality-level changes toggle
 * glow and image effects through an event subscribed in Awake and removed in OnDestroy.
 */
using System;
using UnityEngine;
using System.Collections;
using Glow11;


public class RaceCamera : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake to this object's camera, so it holds whichever RaceCamera woke last.
    /// </summary>
    public static Camera SceneMainCamera;

	public Transform followedObject;

    /// <summary>
    /// Copy of normalCam as it was in Awake; ResetNormalCamera restores it after
    /// SetCustomNormalCamera.
    /// </summary>
    private RaceCameraSettings _cachedNormalCam;

	public RaceCameraSettings normalCam;
	// which camera settings should be used for normal movement
    public RaceCameraSettings speedUpCam; 		// which camera settings should be used for when speedup has been run up
    public RaceCameraSettings nitroCam;
    public RaceCameraSettings nitroJumpCam;
    public ParticleSystem speedupEffect;
    // shake camera
	public float ShakeTime; // time of camera shake
	public Vector2 ShakeAmplitude; // amplitude of shaking
    public Vector2 MinShakeIntensity; // modifies shake frequency with this value
    public Vector2 MaxShakeIntensity;

    protected Vector2 ShakeIntensity; // determines intensity of shake
    protected RaceCameraSettings current; // currently used settings
    protected Vector3 cameraUp = Vector3.zero;
    /// <summary>
    /// Offset from followedObject to the camera. It is eased each frame rather than set, which
    /// makes the camera trail the ship.
    /// </summary>
    protected Vector3 direction;

    protected Vector3 relativeLookAt; // current camera relative lookat (it changes slowly if lookat has been changed in between)
    /// <summary>
    /// Roll in degrees about the camera's forward axis, eased toward forwardRotation plus the
    /// steering term.
    /// </summary>
    protected float relativeForwardRotation;
    /// <summary>
    /// Shake offset for this frame, rebuilt from zero in each LateUpdate.
    /// </summary>
    protected Vector3 shakeDisplace = Vector3.zero;
    protected bool shake = false; // is shake?
    // shake camera during nitro
    public Vector2 NitroShakeAmplitude;
    public Vector2 NitroMinShakeIntensity;
    public Vector2 NitroMaxShakeIntensity;
    protected Vector2 NitroShakeIntensity = Vector2.zero;

    protected bool NitroShake = false;
    /// <summary>
    /// Seconds spent in nitro shake. Nothing here resets it, so the cosine phase carries on from
    /// one nitro run to the next.
    /// </summary>
    private float NitroShakeTotalTime = 0;
    protected float shakeTotalTime = 0f;
    public ImageEffectBase[] ImageEffects;

	// fps settings
	public bool backward = false; // camera is pointed backward
    [Header("FPS camera settings")]
    public bool fpsMode = false; 
    public RaceCameraSettings normalCamFps;
    public RaceCameraSettings speedUpCamFps;
    public RaceCameraSettings nitroCamFps;
	// effects settings
    [Header("Effects settings")]
    public DepthOfFieldScatter depthOfField;
    public CameraMotionBlur motionBlur;
    /// <summary>
    /// maxVelocity values that SetMotionBlurValues hands to motionBlur: mbMinSpeedVal for normal
    /// movement, then speed-up, nitro and jump.
    /// </summary>
    public float mbMinSpeedVal;
    public float mbMaxSpeedVal;
    public float mbSpeedUpVal;
    public float mbNitroVal;
    public float mbJumpVal;
    public Vignetting vignetting;
    public float vMinColisionSpeed;
    /// <summary>
    /// Chromatic aberration at rest and at the moment of a hit; vignettingTime is how long the fade
    /// from peak back to rest takes.
    /// </summary>
    public float vignettingDeffVal;
    public float vignettingMaxVal;
    public float vignettingTime;
    /// <summary>
    /// Seconds left of the hit fade; zero or less means no hit effect.
    /// </summary>
    private float vignTime = 0;

    private GameObject shipModel = null;


	void Awake()
	{
        // Cached before any SetCustomNormalCamera call can replace normalCam.
        _cachedNormalCam = normalCam;
        RaceCamera.SceneMainCamera = camera;

        // The speedup particles stay off until changeFov enters a nitro mode.
        speedupEffect.Stop();

		GameManager.Instance.settings.QualityManager.QualityLevelChanged += this.HandleQualityLevelChanged;
		// Applies the current quality level now, because the event only reports later changes.
		CheckQuality();
	}

    void Start()
    {
        // On macOS players and the macOS editor both effects are turned off, and
        // SetMotionBlurValues then returns early each frame.
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform  == RuntimePlatform.OSXEditor)
        {
            motionBlur.enabled = false;
            depthOfField.enabled = false;
        }
    }

	/// <summary>
	/// Chooses motionBlur.maxVelocity from the player's state. Jumping overrides the mode.
	/// Otherwise NORMAL, SPEEDUP and NITRO or JUMP_NITRO map to their values, and any other mode
	/// gives 0. It does nothing when there is no player or the blur is disabled.
	/// </summary>
	public void SetMotionBlurValues()
    {
        PlayerShip player = GameManager.Instance.CurrentModel.RaceRules.Player;
        if (player == null)
            return;
        if (!motionBlur.enabled)
            return;
        if (!player.shipMovement.IsJumping)
        {
            switch (player.shipMovement.mode.movementType)
            {
                case MovementSpeedMode.MovementType.NORMAL:
                    motionBlur.maxVelocity = mbMinSpeedVal;
                    break;
                case MovementSpeedMode.MovementType.SPEEDUP:
                    motionBlur.maxVelocity = mbSpeedUpVal;
                    break;
                case MovementSpeedMode.MovementType.NITRO:
                case MovementSpeedMode.MovementType.JUMP_NITRO:
                    motionBlur.maxVelocity = mbNitroVal;
                    break;
                default:
                    motionBlur.maxVelocity = 0;
                    break;
            }
        }
        else
        {
            motionBlur.maxVelocity = mbJumpVal;
        }
    }

	/// <summary>
	/// Starts the hit fade; HitEffectUpdate counts it down from LateUpdate.
	/// </summary>
	public void SetHitEffect()
	{
		vignTime = vignettingTime;
	}
	
	/// <summary>
	/// Example: with vignettingTime 0.5, a hit 0.25 s ago gives t = 0.5, so the aberration sits
	/// halfway between the default and the max.
	/// </summary>
	private void HitEffectUpdate ()
	{
		if(vignTime >0)
		{
			vignTime-=Time.deltaTime;
			// t goes from 1 to 0, so aberration starts at vignettingMaxVal and eases back to the
			// default as the hit time runs out.
			float t = vignTime/vignettingTime;
			vignetting.chromaticAberration = Mathf.Lerp(vignettingDeffVal ,vignettingMaxVal ,t);
		}else
		{
			vignetting.chromaticAberration = vignettingDeffVal;
		}
	}

	private void HandleQualityLevelChanged(object sender, EventArgs e)
	{
		CheckQuality();
	}

	private void CheckQuality()
	{
		var glow = base.gameObject.GetComponent<Glow11.Glow11>();
        if (null != glow)
        {
            // Glow and every listed image effect are on only at StandardQ or any level ordered
            // below it in QualityLevel.
            glow.enabled = GameManager.Instance.settings.QualityManager.CurrentQualityLevel <= QualityManager.QualityLevel.StandardQ;
        }

        foreach (var ImageEffect in this.ImageEffects)
        {
            ImageEffect.enabled = GameManager.Instance.settings.QualityManager.CurrentQualityLevel <= QualityManager.QualityLevel.StandardQ;
        }
	}

	/// <summary>
	/// Switches to the normalCam field, not the NormalCam property, so fpsMode is not applied here.
	/// Offset and look-at jump straight to their target values so easing starts from the settled
	/// pose. cameraUp starts at world up and eases toward the ship's up.
	/// </summary>
	public void setFollowedObject(Transform follow)
	{
		followedObject = follow;
		current = normalCam;

		direction = -followedObject.forward * current.distance + followedObject.up * current.height;
		cameraUp = Vector3.up;
		relativeLookAt = current.relativeLookAt;

        // Depth of field focuses on the ship only if the effect is enabled at this moment.
        if (depthOfField != null && depthOfField.enabled)
        {
            depthOfField.focalTransform = followedObject;
        }

        shipModel = null;
	}

	void LateUpdate()
	{
        if (followedObject == null)
			return;
		
		// With backward set, the offset and the look-at z are flipped along the ship's forward
		// axis, so the camera faces backward.
		float useBackward = backward?-1:1;

        // Slerp clamps its factor to 0..1. For example, cameraRotationTime 3 at 60 fps moves 5% of
        // the way each frame, and a factor of 1 or more snaps at once.
        direction = Vector3.Slerp(direction, -followedObject.forward * useBackward * current.distance + followedObject.up * current.height, current.cameraRotationTime * Time.deltaTime);
		transform.position = followedObject.position + direction;
		
		cameraUp = Vector3.Slerp(cameraUp, followedObject.up, current.cameraRotationToGroundTime * Time.deltaTime);
		Vector3 newLookAt = current.relativeLookAt;
		newLookAt.z *= useBackward;
		relativeLookAt = Vector3.Slerp(relativeLookAt, newLookAt, current.cameraRotationTime * Time.deltaTime);
		
		transform.LookAt(followedObject.TransformPoint(relativeLookAt), cameraUp);
		
		// Steering input times CameraRotationFromInputFactor is added to the target roll; the
		// default of -1 rolls against the sign of turning().
		relativeForwardRotation = Mathf.LerpAngle(relativeForwardRotation, current.forwardRotation + GameManager.Instance.settings.CurrentControlScheme.turning() * CameraRotationFromInputFactor, current.cameraRotationTime * Time.deltaTime);
        transform.Rotate(Vector3.forward, relativeForwardRotation, Space.Self);

        // camera shaking
        shakeDisplace = Vector3.zero;
		if(shake)
		{
			shakeDisplace += new Vector3(ShakeAmplitude.x*(Mathf.Cos(shakeTotalTime*ShakeIntensity.x)),
                    ShakeAmplitude.y*(Mathf.Cos(shakeTotalTime*ShakeIntensity.y)));
			shakeTotalTime+=Time.deltaTime;
		}
		
        if (NitroShake)
        {
            shakeDisplace += new Vector3(NitroShakeAmplitude.x * Mathf.Cos(NitroShakeTotalTime * NitroShakeIntensity.x),
                                         NitroShakeAmplitude.y * Mathf.Cos(NitroShakeTotalTime * NitroShakeIntensity.y));
            NitroShakeTotalTime += Time.deltaTime;
        }

        // Added after positioning and LookAt, so the shake moves the camera without turning it.
        transform.localPosition += shakeDisplace;

		// The FOV eases toward current.fov with a factor of deltaTime times 2.
		camera.fov = Mathf.Lerp(camera.fov,current.fov,Time.deltaTime*2);
        
        // change blur amount
        this.SetMotionBlurValues();

        // update vignetting
        this.HitEffectUpdate();
	}

    #region Public

    /// <summary>
    /// Scales steering input into extra roll; negative values roll opposite to the input.
    /// </summary>
    public float CameraRotationFromInputFactor = -1;

    /// <summary>
    /// Puts the camera straight into the settled pose for current, with no easing. Unlike
    /// LateUpdate, it ignores backward, roll and shake.
    /// </summary>
    public void Snap()
    {
		if (followedObject == null)
			return;

		direction = -followedObject.forward * current.distance + followedObject.up * current.height;
		transform.position = followedObject.position + direction;
		cameraUp = followedObject.up;
		
		relativeLookAt = current.relativeLookAt;
		transform.LookAt(followedObject.TransformPoint(relativeLookAt), cameraUp);
	}

    /// <summary>
    /// Picks the settings for the new mode from the non-FPS fields. Nitro modes start the particles
    /// and the nitro shake with fresh random frequencies. NORMAL stops both. SPEEDUP stops the
    /// shake but leaves the particles as they are. Any other mode changes nothing.
    /// </summary>
    public void changeFov(MovementSpeedMode.MovementType type)
    {
		switch(type)
		{
		    case MovementSpeedMode.MovementType.NORMAL:
                current = normalCam;
		        speedupEffect.Stop();
                NitroShake = false; 
                break;
		    case MovementSpeedMode.MovementType.JUMP_NITRO:
                current = nitroJumpCam;
                speedupEffect.Play();
                NitroShake = true;
                 NitroShakeIntensity = new Vector2(UnityEngine.Random.Range(NitroMinShakeIntensity.x, NitroMaxShakeIntensity.x),
                                            UnityEngine.Random.Range(NitroMinShakeIntensity.y, NitroMaxShakeIntensity.y));
                break;
            case MovementSpeedMode.MovementType.NITRO:
                current = nitroCam;
                speedupEffect.Play();
                NitroShake = true;
                NitroShakeIntensity = new Vector2(UnityEngine.Random.Range(NitroMinShakeIntensity.x, NitroMaxShakeIntensity.x),
                                            UnityEngine.Random.Range(NitroMinShakeIntensity.y, NitroMaxShakeIntensity.y));
                break;
			case MovementSpeedMode.MovementType.SPEEDUP:
                current = speedUpCam;
                NitroShake = false;
                break;
		}
    }

    public RaceCameraSettings Current
	{
		get { return current; }
		set { current = value; }
	}
	
	/// <summary>
	/// The getter returns nitroCamFps in fpsMode. The setter does not store the assigned value;
	/// when nitroCam is active, it sets current to nitroCam or nitroCamFps according to fpsMode.
	/// </summary>
	public RaceCameraSettings NitroCam
	{
		get {if (!fpsMode) return nitroCam; else return nitroCamFps;}
		set {if (current == nitroCam) if (!fpsMode) Current = nitroCam; else Current = nitroCamFps;}
	}

    public RaceCameraSettings NitroJumpCam
    {
        get { return nitroJumpCam; }
        // Unlike the nitro and speed-up setters, this one stores the new value and uses it at once
        // if it is active.
        set { if (current == nitroJumpCam) Current = value; nitroJumpCam = value; }
    }

    /// <summary>
    /// The getter returns normalCamFps in fpsMode. The setter stores the value and, if normalCam
    /// was active, switches current to it at once. So SetCustomNormalCamera during normal driving
    /// changes the view immediately.
    /// </summary>
    public RaceCameraSettings NormalCam
	{
		get {if (!fpsMode) return normalCam; else return normalCamFps;}
		set {if (current == normalCam) Current = value; normalCam = value;}
	}
	
	/// <summary>
	/// Same pattern as NitroCam: the getter picks the FPS variant, and the setter only reselects
	/// speedUpCam or speedUpCamFps when speedUpCam is active.
	/// </summary>
	public RaceCameraSettings SpeedUpCam
	{
		get {if (!fpsMode) return speedUpCam; else return speedUpCamFps;}
		set {if (current == speedUpCam) if (!fpsMode) Current = speedUpCam; else Current = speedUpCamFps;}
	}

    public void SetCustomNormalCamera(RaceCameraSettings cameraSettings)
    {
        this.NormalCam = cameraSettings;
    }

    public void ResetNormalCamera()
    {
        this.NormalCam = _cachedNormalCam;
    }
	
    /// <summary>
    /// Sets the FOV instantly instead of easing it as LateUpdate does.
    /// </summary>
    public void RestoreFOV()
	{
		camera.fieldOfView = Current.fov;
	}

    public void Shake()
    {
        StartCoroutine(DoShake());
    }

	/// <summary>
	/// A shake requested while one is running is ignored; it neither restarts nor extends the
	/// running one. Random per-axis intensities set the shake frequency. After ShakeTime seconds
	/// the flag clears and LateUpdate stops adding the offset.
	/// </summary>
	private System.Collections.IEnumerator DoShake()
    {
        if (!shake)
        {
            shake = true;
            shakeTotalTime = 0;
            ShakeIntensity.x = UnityEngine.Random.Range(MinShakeIntensity.x, MaxShakeIntensity.x);
            ShakeIntensity.y = UnityEngine.Random.Range(MinShakeIntensity.y, MaxShakeIntensity.y);

			yield return new WaitForSeconds(ShakeTime);
            shakeDisplace = Vector2.zero;
			shake = false;
		}
	}

	
	/// <summary>
	/// Removes the handler so the quality manager stops calling into a destroyed camera.
	/// </summary>
	void OnDestroy()
	{
		GameManager.Instance.settings.QualityManager.QualityLevelChanged -= this.HandleQualityLevelChanged;
	}
    #endregion
}
