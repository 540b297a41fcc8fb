/*
 * Start mutes sound and vibration, logs the device, and then either picks Low at once on a device
 * with too little memory or sets High and starts feeding ammo to every ship. Update then forces
 * hit and critical effects on the player each frame, and after the warm-up adds up one FPS average
 * about every half second. When fpsBenchmarkTimeLength is reached it turns the mean of those
 * averages into a level. A fast High pass can start a second pass at VeryHigh through
 * RerunBenchmark, which clears the shared accumulators. Every final choice goes through
 * setQualityevel, which applies the level, reports it, saves it and quits the race.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Runs a race with effects and ammo forced on, measures average FPS, then saves a quality level
/// and quits the race. Devices under ramLimit MB skip the measurement and get Low.
/// </summary>
public class Benchmark : MonoBehaviour 
{
	public FPSCounter FpsCounter;
	/// <summary>
	/// Filled from 0 to 1 over each pass, so a second pass starts it from empty again.
	/// </summary>
	public UISlider ProgressBar;
	/// <summary>
	/// Sum of the sample averages. fpsLoopCounter counts them and is the divisor of the final mean.
	/// </summary>
	float currentFps;
	int fpsLoopCounter;
	float accum = 0f;
	int frames = 0;
	/// <summary>
	/// Starts at 0 and accum is not cleared during the warm-up, so the first sample averages every
	/// frame since the start, warm-up included.
	/// </summary>
	float timeleft = 0;
	float timeLength;
	bool benchmarkEnded;
	bool _testingVeryHigh = false;
	
	/// <summary>
	/// Compared with SystemInfo.systemMemorySize, which is in megabytes.
	/// </summary>
	public int ramLimit = 400;
	public float MinimumFpsForVeryHigh = 30;
	/// <summary>
	/// With the defaults: under 20 gives Low, 20 up to under 30 gives Medium, above 32 may start
	/// the VeryHigh pass, and anything else gives High. For example, 31 FPS gives High.
	/// </summary>
	public float MinimumFpsForMedium = 20;
	public float MinimumFpsForHigh = 30;
	public float FpsToTestVeryHigh = 32;
	
	public float startTimeLength = 5f;	
	/// <summary>
	/// Counts from the start of the pass, so the 5 s warm-up is part of the 20 s.
	/// </summary>
	public float fpsBenchmarkTimeLength = 20f;
	float updateInterval = .5f;
	
	PlayerShip _player;
	
	void Start()
	{
		GameManager.Instance.settings.IsSoundTemporaryMuted = true;
		GameManager.Instance.settings.IsVibrationTeporaryOff =	true;
		
		RaceSfxPlayer.Instance.StopPlaying();
		
		Debug.Log(string.Format("Benchmar race. RaceSFXPlayer = {0}", RaceSfxPlayer.Instance));
		
		Debug.Log("Kilka razy wyrzucilo nulla dla ponizszych obiektow");
		Debug.Log("_player "+ (null != _player ? "jest ok" : "jest Null-em"));
		if (null != _player)
		{
			Debug.Log(" _player.Hud "+ (null != _player.Hud ? "jest ok" : "jest Null-em"));
		}
		
		PrintSystemInfo();
	
		Debug.Log("START BENCHMARK");
		
		if (SystemInfo.systemMemorySize < ramLimit)
		{
			Debug.Log("ONLY "+SystemInfo.systemMemorySize + " RAM"); 
			Debug.Log("quality set to low"); 
			
			benchmarkEnded = true;
			setQualityevel(QualityManager.QualityLevel.Low);
		}
		else
		{
			Debug.Log("SETTING QUALITY TO HIGH");
			// The first pass is measured at High.
			GameManager.Instance.settings.QualityManager.CurrentQualityLevel = QualityManager.QualityLevel.High;
		}
		

		// _player is set only here, so the null checks logged above it always see null.
		_player = GameManager.Instance.CurrentModel.RaceRules.Player;
		StartCoroutine("GiveAmmo");

	}
	
	void Update()
	{
		if (benchmarkEnded) {
			return;
		}
		
		// Needs _player and its Hud, which Start fills in before the first Update.
		MakeSpecialEffects();
		
		timeleft -= Time.deltaTime;
		// Adds up the instant FPS of each frame, scaled by timeScale.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		
		timeLength += Time.deltaTime;
		
		// Samples are taken only after startTimeLength, the warm-up time. Each sample averages
		// about 0.5 s of frames. currentFps holds the sum of those averages and fpsLoopCounter the
		// count.
		if (timeleft <= 0 && timeLength >= startTimeLength)
		{
			currentFps += accum / frames;
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
			fpsLoopCounter++;
		}
		
		
		// For example, 10 s into a 20 s pass gives 0.5.
		ProgressBar.sliderValue = timeLength/fpsBenchmarkTimeLength;
		
		if (timeLength >= fpsBenchmarkTimeLength) 
		{
			
			// The average of the sample averages. With 5 s of warm-up in a 20 s run, there are
			// about 30 samples.
			float current = currentFps/fpsLoopCounter;
			
			// In the very-high pass, setQualityevel quits the race; benchmarkEnded stops later frames.
			if (_testingVeryHigh)
			{
				benchmarkEnded = true;
				if (current >= MinimumFpsForVeryHigh)
				{
					Debug.Log("ACHIEVED "+ current + " FPS on VH settings");
					Debug.Log("QUALITY SET TO VERY HIGH");
					setQualityevel(QualityManager.QualityLevel.VeryHigh);
				}
				
				else
				{
					Debug.Log("ACHIEVED "+ current + " FPS on VH settings");
					Debug.Log("quality set to high");
					setQualityevel(QualityManager.QualityLevel.High);	
				}
				
				return;
			}
			
			
			// benchmarkEnded is set before any branch, so only RerunBenchmark can make Update
			// measure again.
			timeLength = 0;
			benchmarkEnded = true;
			
			if (current < MinimumFpsForMedium)
			{
				Debug.Log("ONLY "+ current + " FPS"); 
				Debug.Log("quality set to low"); 
				setQualityevel(QualityManager.QualityLevel.Low);
			}
			
			else if (current < MinimumFpsForHigh)
			{
				Debug.Log("ACHIEVED "+ current + " FPS"); 
				Debug.Log("quality set to medium"); 
				setQualityevel(QualityManager.QualityLevel.Medium);

			}
			
			else if (current > FpsToTestVeryHigh && GameManager.Instance.VeryHighQualityEnabled)
			{
				Debug.Log("ACHIEVED "+ current + " FPS"); 
				Debug.Log("Second pass will be started to test very high quality setting");
				RerunBenchmark(QualityManager.QualityLevel.VeryHigh);
				
			}
			
			else
			{
				Debug.Log("ACHIEVED "+ current + " FPS"); 
				Debug.Log("quality set to high"); 
				setQualityevel(QualityManager.QualityLevel.High);
			}
		}
	}
	
	/// <summary>
	/// Called each frame of a pass, so the measured frames include the hit and critical-level
	/// effects.
	/// </summary>
	private void MakeSpecialEffects()
	{
		_player.Hud.HitByGun();
		_player.ShowCriticalLevelEffects(true);
	}
	
	private IEnumerator GiveAmmo()
	{
		// Every 2 s each ship gets 100 more gun ammo and 10 more rockets, so racers can keep
		// firing for the whole run.
		while (true)
		{
			foreach (var racer in GameManager.Instance.CurrentModel.RaceRules.Ships)
			{
				racer.ShipFight.gun.Ammo += 100;
				racer.ShipFight.rockets.Ammo += 10;
			}
			yield return new WaitForSeconds(2f);
		}
	}
	
	private void setQualityevel(QualityManager.QualityLevel quality)
	{
		// GiveAmmo was started by name, so this stop by name ends it.
		StopCoroutine("GiveAmmo");
		
		// Cleared before the race is quit.
		MusicPlayer.Instance.PlayedInRace = false;
		
		GameManager.Instance.settings.QualityManager.CurrentQualityLevel = quality;
		
		// The level is sent as its enum int value.
		GA.API.Design.NewEvent("Quality Level", (float)((int)quality));
		
		SaveBenchmarkedQuality(quality);
		
		// Quitting the current model ends the benchmark race, and with it this run.
		GameManager.Instance.CurrentModel.quit();
	}
	
	/// <summary>
	/// Clears every accumulator so the second pass averages only frames at the new quality.
	/// </summary>
	private void RerunBenchmark(QualityManager.QualityLevel targetQuality)
	{
		benchmarkEnded = false;
		timeLength = 0f;
		timeleft = 0;
		frames = 0;
		accum = 0f;
		fpsLoopCounter = 0;
		currentFps = 0;
		// Any other target clears the flag, so that pass ends with the first pass's thresholds.
		if (targetQuality == QualityManager.QualityLevel.VeryHigh)
		{
			_testingVeryHigh = true;
		} else {
			_testingVeryHigh = false;
		}
		// The new level is in force from the next frame, so the second pass measures only frames
		// at it.
		GameManager.Instance.settings.QualityManager.CurrentQualityLevel = targetQuality;
	}
	
	private void PrintSystemInfo()
	{
		// Logged once, at Start, before the memory check.
		StringBuilder sb = new StringBuilder();
		
		sb.AppendFormat("Device Model: {0}\n", SystemInfo.deviceModel);
		sb.AppendFormat("Device Name: {0}\n", SystemInfo.deviceName);
		sb.AppendFormat("Device Type: {0}\n", SystemInfo.deviceType.ToString());
		sb.AppendFormat("Device Unique Identifier: {0}\n", SystemInfo.deviceUniqueIdentifier);
		sb.AppendFormat("Graphics Device Id: {0}\n", SystemInfo.graphicsDeviceID);
		sb.AppendFormat("Graphics Device Name: {0}\n", SystemInfo.graphicsDeviceName);
		sb.AppendFormat("Graphics Device Vendetor: {0}\n", SystemInfo.graphicsDeviceVendor);
		sb.AppendFormat("Graphics Device Venderto Id: {0}\n", SystemInfo.graphicsDeviceVendorID);
		sb.AppendFormat("Graphics Device Version: {0}\n", SystemInfo.graphicsDeviceVersion);
		sb.AppendFormat("Graphics Memory Size: {0}\n", SystemInfo.graphicsMemorySize);
		sb.AppendFormat("Graphics Pixel Fillrate: {0}\n", SystemInfo.graphicsPixelFillrate);
		sb.AppendFormat("Graphics Shader Level: {0}\n", SystemInfo.graphicsShaderLevel);
		sb.AppendFormat("Max Texture Size: {0}\n", SystemInfo.maxTextureSize);
		sb.AppendFormat("Npot Support: {0}\n", SystemInfo.npotSupport);
		sb.AppendFormat("Operating System: {0}\n", SystemInfo.operatingSystem);
		sb.AppendFormat("Processor Count: {0}\n", SystemInfo.processorCount);
		sb.AppendFormat("Processor Type: {0}\n", SystemInfo.processorType);
		sb.AppendFormat("Supported Render Target Count: {0}\n", SystemInfo.supportedRenderTargetCount);
		sb.AppendFormat("Supports 3D Textures: {0}\n", SystemInfo.supports3DTextures);
		sb.AppendFormat("Supports Accelerometer: {0}\n", SystemInfo.supportsAccelerometer);
		sb.AppendFormat("Supports Compute Shaders: {0}\n", SystemInfo.supportsComputeShaders);
		sb.AppendFormat("Supports Gyroscope: {0}\n", SystemInfo.supportsGyroscope);
		sb.AppendFormat("Supports Image Effects: {0}\n", SystemInfo.supportsImageEffects);
		sb.AppendFormat("Supports Instancing: {0}\n", SystemInfo.supportsInstancing);
		sb.AppendFormat("Supports Location Service: {0}\n", SystemInfo.supportsLocationService);
		sb.AppendFormat("Supports Render Textures: {0}\n", SystemInfo.supportsRenderTextures);
		sb.AppendFormat("Supports Shadows: {0}\n", SystemInfo.supportsShadows);
		sb.AppendFormat("Supports Stencil: {0}\n", SystemInfo.supportsStencil);
		sb.AppendFormat("Supports Vertex Programs: {0}\n", SystemInfo.supportsVertexPrograms);
		sb.AppendFormat("Supports Vibration: {0}\n", SystemInfo.supportsVibration);
		
		sb.AppendFormat("System Memory Size: {0}\n", SystemInfo.systemMemorySize);
		
		Debug.Log(sb.ToString());
	}
	
	private void SaveBenchmarkedQuality(QualityManager.QualityLevel qualityLevel)
	{
		// Saved as the enum's int value, the same value sent to analytics.
		PreferencesWrapper.savePropery("BenckmarkedQualityKey", (int)qualityLevel);
	}
}
