using UnityEngine;

/// <summary>
/// Plays its camera animations one after another and raises the end event after the last one.
/// Input that breaks an animation skips the rest of the sequence. The animations are listened to
/// only between register and unregister.
/// </summary>
public class CutsceneSequence : MonoBehaviour 
{
	public delegate void EndPlaySequenceHandler();
	public EndPlaySequenceHandler OnEndPlaySequenceEvent;
	
	public CameraAnimation[] animations;
	
	// Index of the animation playing; -1 when none is.
	private int current = -1;
	
	public void register()
	{
		foreach (var ca in animations)
		{
			ca.OnEndPlayAnimationEvent += animationEnded;
			ca.OnBreakAnimationEvent += animationBroken;
		}
	}
	
	public void unregister()
	{
		foreach (var ca in animations)
		{
			ca.OnEndPlayAnimationEvent -= animationEnded;
			ca.OnBreakAnimationEvent -= animationBroken;
		}
	}
	
	public void playSequence()
	{
		current = -1;
		playNext();
	}
	
	/// <summary>
	/// Stops the animation playing without raising the end event.
	/// </summary>
	public void stopSequence()
	{
		CameraAnimation playing = Current;
		current = -1;
		if (playing != null)
		{
			playing.stop();
		}
	}
	
	private CameraAnimation Current
	{
		get { return current >= 0 && current < animations.Length ? animations[current] : null; }
	}
	
	private void playNext()
	{
		current++;
		if (current < animations.Length)
		{
			animations[current].play();
		}
		else
		{
			current = -1;
			endSequence();
		}
	}
	
	private void endSequence()
	{
		if (OnEndPlaySequenceEvent != null)
		{
			OnEndPlaySequenceEvent();
		}
	}
	
	// Only the end of the animation playing counts.
	private void animationEnded(CameraAnimation ca)
	{
		if (ca == Current)
		{
			playNext();
		}
	}
	
	private void animationBroken(CameraAnimation ca)
	{
		if (ca == Current)
		{
			stopSequence();
			endSequence();
		}
	}
}
