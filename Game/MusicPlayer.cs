/*
 * Plays one looping background clip loaded from Resources for the playlist's current track. It
 * also applies the game settings for music mute, music volume and global sound volume. Start
 * registers the static Instance, shuffles the playlist, applies the music state and subscribes to
 * the settings events. Callers must not use Instance before Start has run. After a race has played
 * music (PlayedInRace), the next level load picks a new random track and refreshes.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour {
    [SerializeField]
    private AudioClip currentTrack;
    public static MusicPlayer Instance { get; private set; }

    void Awake() {
            DontDestroyOnLoad(this);        
    }

    /// <summary>
    /// The playlist must be initialized before random() and before any Refresh reads its current
    /// track.
    /// </summary>
    void Start() {
        Debug.Log("MusicPlayer.Awake() at time: " + Time.realtimeSinceStartup);
        Instance = this;
        audio.enabled = true;
        audio.clip = null;
        GameManager.Instance.playlist.init();
        GameManager.Instance.playlist.random();
        musicSwitch(GameManager.Instance.settings.IsMusicOn);
        GameManager.Instance.settings.OnMusicSwitchEvent += musicSwitch;
        GameManager.Instance.settings.OnMusicVolumeEvent += musicVolume;
        GameManager.Instance.settings.OnSoundSwitchEvent += soundSwitch;
        GameManager.Instance.settings.OnSoundVolumeEvent += soundVolume;
        GameManager.Instance.LevelLoadingEvent += HandleLevelLoadingEvent;
    }

    public bool PlayedInRace { get; set; }

    void OnApplicationQuit() {
        if(audio.clip != null) {
            Resources.UnloadAsset(audio.clip);
            audio.clip = null;
        }
    }

    /// <summary>
    /// Clearing PlayedInRace first means only the first level load after a race reshuffles.
    /// </summary>
    private void HandleLevelLoadingEvent(object sender, System.EventArgs e) {
        if(PlayedInRace) {
            PlayedInRace = false;
            GameManager.Instance.playlist.random();
            Refresh();
        }
    }
    public bool isPlaying() {
        return audio.clip != null && audio.isPlaying;
    }
    /// <summary>
    /// A different clip triggers unloading the old one before loading the new one by path. If the
    /// load returns null, the source is left with no clip and nothing plays. The same clip is only
    /// restarted when it has stopped.
    /// </summary>
    public void Refresh() {
        MusicTrack track = GameManager.Instance.playlist.getCurrentTrack();
        if(audio.clip != track.resource) {
            if(audio.clip != null) {
                Resources.UnloadAsset(audio.clip);
                audio.clip = null;
            }
            AudioClip clip = Resources.Load<AudioClip>(track.path);
            currentTrack = clip;
            if(clip != null) {
                audio.clip = clip;
                audio.loop = true;
                audio.Play();
            }
        } else if(!audio.isPlaying) {
            audio.Play();
        }
    }
    public void musicSwitch(bool isOn) {
        if(isOn) {
            audio.mute = false;
            musicVolume(GameManager.Instance.settings.MusicVolume);
        } else {
            audio.mute = true;
        }
    }
    /// <summary>
    /// The settings value is scaled by MusicVolumeDenominator; e.g. 0.5 with a denominator of 2
    /// gives an audio volume of 0.25.
    /// </summary>
    public void musicVolume(float volume) {
        audio.volume = volume / GameManager.Instance.settings.MusicVolumeDenominator;
    }
    public void soundSwitch(bool isOn) {
        if(isOn) {
            soundVolume(GameManager.Instance.settings.SoundVolume);
        } else {
            soundVolume(0);
        }
    }
    /// <summary>
    /// The NGUI sound volume is the given volume only while IsSoundOn is true, else 0, so
    /// soundSwitch(false) always silences.
    /// </summary>
    public void soundVolume(float volume) {
        NGUITools.soundVolume = (GameManager.Instance.settings.IsSoundOn ? 1 : 0) * volume;
    }
    public void Stop() {
        audio.Stop();
    }
}
