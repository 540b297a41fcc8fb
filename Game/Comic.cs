using System.Collections;
using UnityEngine;

/// <summary>
/// The comic scene's player: shows its frames in turn, plays their sounds, lets a key, click or
/// touch skip the frame on screen, and at the end calls, once, the callback that the
/// ComicSurvival brought over from the previous scene holds.
/// </summary>
public class Comic : MonoBehaviour
{
    public Frame[] Frames;

    private Frame _current;

    IEnumerator Start()
    {
        foreach (var frame in Frames)
        {
            _current = frame;
            yield return StartCoroutine(frame.Show(this));
        }
        _current = null;
        End();
    }

    void Update()
    {
        if (_current == null)
        {
            return;
        }
        if (Input.anyKeyDown || Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            // Frames that are not Skipable ignore this.
            _current.Skip();
        }
    }

    /// <summary>
    /// Plays the clip on a new source of this object after delay seconds, at the sound volume of
    /// the settings times volumeMulti (silent while sound is off).
    /// </summary>
    public AudioSource PlaySound(AudioClip clip, float delay, float volumeMulti, bool loop)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.volume = GameManager.Instance.settings.IsSoundOn ? volumeMulti * GameManager.Instance.settings.SoundVolume : 0f;
        source.PlayDelayed(delay);
        return source;
    }

    /// <summary>
    /// The callback is taken out of the ComicSurvival before it is called, so it runs only once.
    /// </summary>
    private void End()
    {
        ComicSurvival survival = FindObjectOfType<ComicSurvival>();
        if (survival == null)
        {
            Debug.LogWarning("Comic ended with no ComicSurvival to call back");
            return;
        }
        System.Action callback = survival.Callback;
        survival.Callback = null;
        Destroy(survival.gameObject);
        if (callback != null)
        {
            callback();
        }
    }
}
