using System.Collections;
using UnityEngine;

/// <summary>
/// Component that lets code outside MonoBehaviours run coroutines and receive per-frame Update
/// calls.
/// </summary>
public class ExternalCoroutineHandler : MonoBehaviour
{
    public delegate IEnumerator SimpleCoroutine();

    public event System.Action OnUpdate;

	void Start () 
    {
	}
	
	void Update () 
    {
        // The event is null when nothing is subscribed, so this check prevents a null call.
        if (OnUpdate != null)
            OnUpdate();
	}

    /// <summary>
    /// Invokes the delegate immediately to get the enumerator, then runs it on this component.
    /// </summary>
    public void CoroutineStart(SimpleCoroutine coroutineFunction)
    {
        StartCoroutine(coroutineFunction());
    }
    
    public void CoroutineStop(string nameFunction)
    {
        StopCoroutine(nameFunction);
    }

    public void CoroutineStopAll()
    {
        // Stops every coroutine on this component, including those started by other callers.
        StopAllCoroutines();
    }
}
