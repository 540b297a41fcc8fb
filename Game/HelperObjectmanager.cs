using UnityEngine;

/// <summary>
/// Holds the prefabs of helper objects that code outside MonoBehaviours instantiates.
/// </summary>
public class HelperObjectmanager : MonoBehaviour
{
    public static HelperObjectmanager Instance;

    public ExternalCoroutineHandler externalCoroutinePrefab;

    void Awake()
    {
        Instance = this;
    }
}
