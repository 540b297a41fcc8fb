using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One comic frame: plays show animations and sounds, waits for a skip or auto-change timeout, then
/// plays hide animations and sounds.
/// </summary>
[Serializable]
public class Frame
{
    public bool Skipable;
    public float TimeOfAutoChange = 1.0f;

    public ComicAnimationPair[] OnShowAnimations;
    public ComicAnimationPair[] OnStayAnimations;
    public ComicAnimationPair[] OnHideAnimations;
    public ComicSound[] OnShowSounds;
    public ComicSound[] OnStaySounds;
    public ComicSound[] OnHideSounds;

    public bool Autochange;
    public bool WaitForFrameToHide;

    private bool _skipped;

    public IEnumerator Show(Comic comic)
    {
        Debug.Log("Showing");
        PlaySounds(comic, OnShowSounds);
        float timeToWait = PlayAnimations(OnShowAnimations);
		Debug.Log(string.Format("czekam...(onshow: {0})", timeToWait));
        // Waits for the longest show clip so stay animations start only after every show animation
        // has finished.
        yield return new WaitForSeconds(timeToWait);
		Debug.Log("continue...");
        PlayAnimations(OnStayAnimations);

        var stopableSources = PlaySounds(comic, OnStaySounds);

        if (Autochange)
        {
            float startTime = Time.timeSinceLevelLoad;
            // Polls every 0.1 s, so the frame can outlast TimeOfAutoChange by up to one poll step;
            // a skip ends the wait early.
            while (!_skipped && TimeOfAutoChange > Time.timeSinceLevelLoad - startTime)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            // Without auto-change the frame stays until Skip is called; if Skipable is false this
            // loop never ends.
            while (!_skipped)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        if (_skipped)
        {
            // Only sounds flagged StopOnSkip are cut, and only when the frame ended by skipping,
            // not by timeout.
            foreach (var source in stopableSources)
            {
                source.Stop();
            }
        }

        PlaySounds(comic, OnHideSounds);
        if (WaitForFrameToHide)
        {
            timeToWait = PlayAnimations(OnHideAnimations);
			Debug.Log(string.Format("czekam...(onhide: {0})", timeToWait));
            yield return new WaitForSeconds(timeToWait);
			Debug.Log("continue...");
        }
        else
        {
            PlayAnimations(OnHideAnimations);
        }
    }

    private List<AudioSource> PlaySounds(Comic comic, ComicSound[] sounds)
    {
        List<AudioSource> stopableSources = new List<AudioSource>();
        // The arrays must be non-null; an empty array plays nothing and returns an empty list.
        foreach (var sound in sounds)
        {
            AudioSource source = comic.PlaySound(sound.Clip, sound.Delay, sound.VolumeMulti, sound.Loop);
            if (sound.StopOnSkip)
            {
                stopableSources.Add(source);
            }
        }
        return stopableSources;
    }

    public void Skip()
    {
        // Skip requests on non-skippable frames are ignored, and _skipped is never reset, so a
        // reused frame stays skipped.
        if (this.Skipable)
        {
            _skipped = true;
        }
    }

    private float PlayAnimations(ComicAnimationPair[] animations)
    {
        if (animations.Length == 0)
        {
            return 0;
        }

        for (int i = 0; i < animations.Length; ++i)
        {
            animations[i].Play();
        }
        // Sorts by clip length and takes the last element, which gives the longest clip. For clips
        // of 0.5 s and 2 s it returns 2.
        var max = animations.OrderBy(pair => pair.ClipToPlay.length).ElementAt(animations.Length - 1);
        return max.ClipToPlay.length;
    }
}
