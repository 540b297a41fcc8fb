using System;
using UnityEngine;

/// <summary>
/// A sound of a comic frame, played by Comic.PlaySound after Delay seconds at VolumeMulti times
/// the sound volume; StopOnSkip sounds are cut when their frame is skipped.
/// </summary>
[Serializable]
public class ComicSound
{
    public AudioClip Clip;
    public float Delay;
    public float VolumeMulti = 1.0f;
    public bool Loop;
    public bool StopOnSkip;
}
