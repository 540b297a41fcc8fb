using System;
using UnityEngine;

/// <summary>
/// Carries a comic's callback across the load of the comic scene; the scene's Comic calls it once
/// at the end and destroys this object.
/// </summary>
public class ComicSurvival : MonoBehaviour
{
    public Action Callback;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
