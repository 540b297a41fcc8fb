/*
 * Shows or hides a group of scene content: listed objects, child renderers and child lens flares.
 * Start gathers the renderers and flares once and applies the initial state. After that, show and
 * hide start coroutines that toggle objects and renderers one per frame. Flares fade by scaling
 * their fadeSpeed between zero and the speed stored for each.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StreamingContainer : MonoBehaviour {
	public GameObject[] ObjectsToActivate;
	public bool startHidden;

	/// <summary>
	/// Filled only in Start, so children added later are not affected.
	/// </summary>
	List<Renderer> renderers = new List<Renderer>();
	List<LensFlare> flares = new List<LensFlare>();
	Dictionary<LensFlare, float> flareSpeeds = new Dictionary<LensFlare, float>();
	Coroutine flareFade;
	
	/// <summary>
	/// Default fade duration in seconds, used at Start and whenever a StreamingTrigger toggles this
	/// container.
	/// </summary>
	public float flareSpeedChandge = 1f;
	
	private void Start()
	{
	    foreach (Renderer n in GetComponentsInChildren<Renderer>())
        {
	        renderers.Add(n);
        }

        foreach (LensFlare l in GetComponentsInChildren<LensFlare>())
        {
            flares.Add(l);
        }

        if (startHidden)
        {
            hide(flareSpeedChandge);
        }
        else
        {
            show(flareSpeedChandge);
        }
	}

	public void hide(float duration)
    {
        StartCoroutine(SetObjectsActive(false));
        StartCoroutine(SetVisibleRenderers(false));
        // An earlier flare fade still running is stopped before the new one starts.
        if (flareFade != null) StopCoroutine(flareFade);
        flareFade = StartCoroutine(SetVisibleFlares(false, duration));
    }

    public void show(float duration)
    {
        // Returns early when this object is itself inactive, since Unity cannot start coroutines
        // on an inactive object.
        if (!gameObject.activeSelf) return;
        StartCoroutine(SetObjectsActive(true));
        StartCoroutine(SetVisibleRenderers(true));
        if (flareFade != null) StopCoroutine(flareFade);
        flareFade = StartCoroutine(SetVisibleFlares(true, duration));
    }

    IEnumerator SetVisibleRenderers(bool show)
    {
        foreach (Renderer rend in renderers)
        {
            rend.enabled = show;
            // One renderer per frame spreads the work: with 20 renderers, the last one changes
            // about 20 frames after the call.
            yield return new WaitForEndOfFrame();
        }
    }
    private IEnumerator SetVisibleFlares(bool show, float duration)
    {
        // Keeps each flare's configured fadeSpeed, taken on the first fade before any fade changed
        // it, so the fade scales from it and hiding can put it back.
        foreach (LensFlare lens in flares)
        {
            if (!flareSpeeds.ContainsKey(lens)) flareSpeeds.Add(lens, lens.fadeSpeed);
        }

        if (show)
        {
            foreach (LensFlare lens in flares)
            {
                lens.enabled = true;
                lens.fadeSpeed = 0f;

            }
            float start = Time.timeSinceLevelLoad;
            while (Time.timeSinceLevelLoad <= start + duration)
            {
                foreach (LensFlare l in flares)
                {
                    // Linear ramp up: with a stored speed of 3 and a duration of 2, the speed is 3
                    // × 0.25 = 0.75 at 0.5 s elapsed.
                    l.fadeSpeed = flareSpeeds[l] * ((Time.timeSinceLevelLoad - start) / duration);
                }
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            float start = Time.timeSinceLevelLoad;
            while (Time.timeSinceLevelLoad <= start + duration)
            {
                foreach (LensFlare l in flares)
                {
                    // Linear ramp down from the stored speed toward zero over the duration.
                    l.fadeSpeed = flareSpeeds[l] * (1f - (Time.timeSinceLevelLoad - start) / duration);
                }
                yield return new WaitForEndOfFrame();
            }
            foreach (LensFlare lens in flares)
            {
                lens.enabled = false;
                // After the fade, the flare is disabled and its stored speed put back, so the next
                // show ramps toward the same value.
                lens.fadeSpeed = flareSpeeds[lens];
            }
        }
    }

    IEnumerator SetObjectsActive(bool show)
    {
        foreach (GameObject go in ObjectsToActivate)
        {
            go.SetActive(show);
            // A bonus on the object also gets its own show or hide call after the object's active
            // state changes.
            ABonus b = go.GetComponent<ABonus>();
            if (b != null)
            {
                if (show)
                {
                    b.show();
                }
                else
                {
                    b.hide();
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
