/*
 * Shows a loading overlay in three modes. A timed splash destroys itself; an open-ended load fills
 * its bar over MaxLoadingTime seconds until CloseInfinite is called; and a looping bar animation
 * is started and stopped by the caller. Showing the loader or splash mutes sound and vibration
 * through the shared settings, and the splash paths restore them before destroying the object.
 */
using System;
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class LoadingScreen : MonoBehaviour
{
    public UISlider LoadingBar;
    public GameObject Loader;
    public HUDButton CloseButton;
    public UILabel BenchmarkLabel;

	public UIAtlas[] atlasPrefabs;
	public UISprite chinaTutorialSprite;

	public event Action InfiniteLoadingFinished;

	protected virtual void OnInfiniteLoadingFinished()
	{
	    var handler = InfiniteLoadingFinished;
	    if (handler != null) handler();
	}

	void Start()
	{
		if(GameManager.Instance.GameDeployType == GameType.WorldPaid)
		{
			chinaTutorialSprite.gameObject.SetActive(false);
		}
	}

    public void ShowLoader(bool show)
    {
        Mute();
        Loader.SetActive(show);
		GC.Collect();
    }

    public float TimeBeforeClose = 3f;
	public float MaxLoadingTime = 100f;
    /// <summary>
    /// Closes after TimeBeforeClose seconds or when the close button is released, whichever comes
    /// first; both paths unmute before destroying.
    /// </summary>
    public void ShowAsSplash()
    {
        ShowLoader(false);

        CloseButton.OnButtonUp += CloseSplash;
        StartCoroutine(WaitAndClose());
    }

    private IEnumerator WaitAndClose()
    {
        yield return new WaitForSeconds(TimeBeforeClose);
        Unmute();
        Destroy(gameObject);
    }

    private void CloseSplash()
    {
        StopCoroutine("WaitAndClose");
        Unmute();
        Destroy(gameObject);
    }

	private bool _isInfiniteLoading;
	public void ShowAsInfiniteLoading()
    {
		_isInfiniteLoading = true;
		StartCoroutine(DoInfiniteLoading());
    }

	public void CloseInfinite()
	{
		// Unity's object test is false once the component is destroyed, so the flag is touched
		// only on a live object. Destroying the object also ends its coroutines.
		if(this)
		{
			_isInfiniteLoading = false;
			StopCoroutine("DoInfiniteLoading");
		}

		if(null != this && null != this.gameObject)
		{
			Destroy(gameObject);
		}
	}

	private IEnumerator DoInfiniteLoading()
	{
		var sum = 0f;
		LoadingBar.sliderValue = sum/MaxLoadingTime;

		// Each step adds 0.1 s to the bar, so with MaxLoadingTime at 100 it takes about 1000 steps
		// to fill.
		while(_isInfiniteLoading && sum < MaxLoadingTime)
		{
			yield return new WaitForSeconds(0.1f);
			sum += 0.1f;
			LoadingBar.sliderValue = sum/MaxLoadingTime;
		}

		// Only a run that reached the limit raises InfiniteLoadingFinished; stopping through
		// CloseInfinite ends the loop without raising it.
		if(sum >= MaxLoadingTime)
		{
			OnInfiniteLoadingFinished();
		}
    }

    public void ShowBenchmarkLabel()
    {
        BenchmarkLabel.gameObject.SetActive(true);
    }

    private void Mute()
    {
        GameManager.Instance.settings.IsSoundTemporaryMuted = true;
        GameManager.Instance.settings.IsVibrationTeporaryOff = true;

        if (null != RaceSfxPlayer.Instance)
        {
            RaceSfxPlayer.Instance.StopPlaying();
        }
    }

    private void Unmute()
    {
        GameManager.Instance.settings.IsSoundTemporaryMuted = false;
        GameManager.Instance.settings.IsVibrationTeporaryOff = false;
    }

	public void ShowChinesseTutorial()
	{
		// Random.Range with ints excludes the upper bound, so both picks are valid indices. It
		// needs at least one atlas, and the chosen atlas needs at least one sprite.
		var prefab = atlasPrefabs[UnityEngine.Random.Range(0, atlasPrefabs.Length)];
		chinaTutorialSprite.atlas = prefab;
		chinaTutorialSprite.spriteName = prefab.spriteList[UnityEngine.Random.Range(0, prefab.spriteList.Count)].name;
	}
	
	bool inAniamtion;
	
	public void StartAnimation() {
		LoadingBar.sliderValue = 0;
		inAniamtion = true;
		StartCoroutine(LoadingThreat());
	}
	
	public void StopAnimation() {
		inAniamtion = false;
	}
	
	private IEnumerator LoadingThreat() {
		while (inAniamtion) {
			// Wraps to 0 after passing 0.98, so one loop takes roughly 99 steps of 0.25 s, about
			// 25 seconds.
			LoadingBar.sliderValue += 0.01f;
			if (LoadingBar.sliderValue > 0.98f)
				LoadingBar.sliderValue = 0;
			yield return new WaitForSeconds(0.25f);
		}
	}
}
