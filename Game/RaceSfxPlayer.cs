/*
 * Plays short race sound effects through a fixed pool of AudioSources created on this object, and
 * keeps their mute state and volume in step with the game settings. Awake builds the pool,
 * subscribes to settings events that OnDestroy removes, and applies the current sound state. The
 * play and volume methods use the pool, so they need Awake to have run. Sounds compete for slots
 * by an importance flag, and a sound is dropped when no slot can take it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class RaceSfxPlayer : MonoBehaviour {
	
	/// <summary>
	/// Holds the first instance to wake; later instances still build their own pools but are not
	/// returned by Instance.
	/// </summary>
	private static RaceSfxPlayer instance;
	
	public int audioSourceNr = 4;
	public float soundDistance = 100;

	private IEnumerable<AudioSource> audioSources;
	
	protected struct AudioSlot{	
		public AudioSource aSorce;
		public bool imprtant;
	};
	
	
	protected AudioSlot[] audioS;
	
	public static RaceSfxPlayer Instance{
		get{
			return instance;
		}
	}
	void Awake(){
		if(instance == null)
			instance = this;
		
		audioS = new AudioSlot[audioSourceNr];
		
		for( byte i = 0; i < audioS.Length; i++){
			
			AudioSource source = this.gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.loop = false;
			source.priority = GameManager.Instance.settings.VoicesSoundPriority;
			// Linear rolloff from half of soundDistance to soundDistance: at 100, sounds play at
			// full volume up to 50 units and are silent beyond 100.
			source.minDistance = soundDistance/2;
			source.maxDistance = soundDistance;
			source.rolloffMode = AudioRolloffMode.Linear;
			source.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
			
			audioS[i].aSorce = source;
			audioS[i].imprtant = false;
		}
		
		GameManager.Instance.settings.OnMusicSwitchEvent += musicSwitch;
		GameManager.Instance.settings.OnMusicVolumeEvent += musicVolume;
		
		GameManager.Instance.settings.OnSoundSwitchEvent += soundSwitch;
		GameManager.Instance.settings.OnSoundVolumeEvent += soundVolume;
		
		
		if(MusicPlayer.Instance != null)
			MusicPlayer.Instance.PlayedInRace = true;
		
		// The playlist is reshuffled for each race unless the current model is a benchmark run.
		if(GameManager.Instance.playlist.IsRandom && !(GameManager.Instance.CurrentModel is BenchmarkRaceModel)){
			GameManager.Instance.playlist.random();
			if(MusicPlayer.Instance != null)
				MusicPlayer.Instance.Refresh();
		}
			
		// Applies the stored sound state once at startup, since the subscriptions above react only
		// to later changes.
		soundSwitch(GameManager.Instance.settings.IsPermanentSoundOn);
		soundVolume(GameManager.Instance.settings.soundVolume);
		
	}
	
	void OnDestroy(){
		  GameManager.Instance.settings.OnMusicSwitchEvent -= musicSwitch;
		  GameManager.Instance.settings.OnMusicVolumeEvent -= musicVolume;
		  
		  GameManager.Instance.settings.OnSoundSwitchEvent -= soundSwitch;
		  GameManager.Instance.settings.OnSoundVolumeEvent -= soundVolume;
	}
	
	public void RefreshSounds(){
		
		RefreshAudioSources();
		musicSwitch(GameManager.Instance.settings.isMusicOn);
		soundSwitch(GameManager.Instance.settings.IsSoundOn);
 
		soundVolume(GameManager.Instance.settings.soundVolume);
		musicVolume(GameManager.Instance.settings.musicVolume);
	}
	
	public void musicSwitch(bool isOn){
		if(isOn){
			musicVolume(GameManager.Instance.settings.MusicVolume);
		}else{
		}
	}
	
	public void musicVolume(float volume){
	}
	
	public void soundSwitch(bool isOn){
		if(audioS != null)
			for( byte i = 0; i < audioS.Length; i++){
				audioS[i].aSorce.mute = !isOn;
			}
		
		if(isOn){
			soundVolume(GameManager.Instance.settings.SoundVolume);
		}
		
	}
	
	/// <summary>
	/// Overwrites every slot's volume, including the scaled volume a playing clip got from
	/// PlayOnSlot, and sets NGUI's UI sound volume too.
	/// </summary>
	public void soundVolume(float volume){
		for( byte i = 0; i < audioS.Length; i++){
				audioS[i].aSorce.volume = volume;
		}
		
		NGUITools.soundVolume = volume;
	}
	
	private void RefreshAudioSources(){
		// Collects every AudioSource in the scene except the music player's own.
		audioSources = from a in FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>() where a != MusicPlayer.Instance.audio select a;
		
	}

	private void PlayOnSlot(ref AudioSlot slot, AudioClip clip, float vol, bool importent){
		// Stopping first lets a busy slot be taken over by the new clip.
		if(slot.aSorce.isPlaying)
			slot.aSorce.Stop();
		
		slot.aSorce.clip = clip;
		slot.imprtant = importent;
		// The clip's volume is scaled by the sound setting: 0.5 at a setting of 0.8 plays at 0.4.
		slot.aSorce.volume =  vol * GameManager.Instance.settings.soundVolume;
		slot.aSorce.Play();
	}
	
	/// <summary>
	/// Slots are tried in order: first an idle slot, then any unimportant slot that is
	/// playing (important sounds only), then an important sound that has played for more than 2 s.
	/// If none fits, the sound is dropped.
	/// </summary>
	private void playSound(AudioClip clip, float vol, bool importent){
		bool played = false;
		
		// A null clip plays nothing, and nothing plays while sound is turned off.
		if(clip == null)
			return;
		
		if(GameManager.Instance.settings.IsSoundOn)
		{
			for( short i = 0; i < audioS.Length; i++){
				if(!audioS[i].aSorce.isPlaying){
					PlayOnSlot(ref audioS[i], clip, vol, importent);
					played = true;
					break;
				}
			}
			
			if(!played){
				for( short i = 0; i < audioS.Length; i++){
					if(importent && audioS[i].aSorce.isPlaying && !audioS[i].imprtant){
						PlayOnSlot(ref audioS[i], clip, vol, importent);
						played = true;
						break;
					}
				}
			}
			
			if(!played){
				for( short i = 0; i < audioS.Length; i++){
					if(importent && audioS[i].aSorce.isPlaying && audioS[i].imprtant && audioS[i].aSorce.time > 2){
						PlayOnSlot(ref audioS[i], clip, vol, importent);
						break;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Both public entry points play the same way; only this one defaults the importance flag to
	/// false.
	/// </summary>
	public void playInterruptedSound(AudioClip clip, float vol, bool importent = false){
		playSound(clip, vol, importent);
	}
	
	public void playIContinuedSound(AudioClip clip, float vol, bool importent){
		playSound(clip, vol, importent);
	}
	
	public void StopPlaying(){
		Debug.Log("Cease playing sounds on RaceSFXPlayer");
		for(byte i = 0; i < audioS.Length; i++){
				if(audioS[i].aSorce.isPlaying){
					audioS[i].aSorce.Stop();
				}
			}
	}
	
}
