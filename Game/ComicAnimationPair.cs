using System;
using UnityEngine;

/// <summary>
/// An animation of a comic frame: the Animation component and the clip it plays.
/// </summary>
[Serializable]
public class ComicAnimationPair
{
    public Animation Target;
    public AnimationClip ClipToPlay;

    public void Play()
    {
        Target.Play(ClipToPlay.name);
    }
}
