using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour that lets other code run coroutines on it and hook its per-frame Update through
/// the OnUpdate event. Each coroutine it starts is recorded under the method name of its delegate,
/// so the coroutine can later be stopped by that name.
/// </summary>
public class ExternalCoroutineHandler : MonoBehaviour
{
    public delegate IEnumerator SimpleCoroutine();

    public event System.Action OnUpdate;

    // Each coroutine started here, under the name of its method, so that CoroutineStop finds it.
    private List<KeyValuePair<string, Coroutine>> started = new List<KeyValuePair<string, Coroutine>>();

	void Start () 
    {
	}
	
	void Update () 
    {
        // Skips the raise when nothing is subscribed.
        if (OnUpdate != null)
            OnUpdate();
	}

    public void CoroutineStart(SimpleCoroutine coroutineFunction)
    {
        // The coroutine starts at once. Starting the same method twice adds two entries under one
        // name.
        started.Add(new KeyValuePair<string, Coroutine>(coroutineFunction.Method.Name, StartCoroutine(coroutineFunction())));
    }
    
    public void CoroutineStop(string nameFunction)
    {
        // Stops every entry with that name before any of them are removed from the list. An
        // unknown name does nothing.
        foreach (var coroutine in started.FindAll(c => c.Key == nameFunction))
            StopCoroutine(coroutine.Value);
        started.RemoveAll(c => c.Key == nameFunction);
    }

    public void CoroutineStopAll()
    {
        // Stops the coroutines but does not clear started.
        StopAllCoroutines();
    }
}
