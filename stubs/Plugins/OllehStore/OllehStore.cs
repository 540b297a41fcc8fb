// Stand-in for OllehStore (Olleh market billing bridge, KT Korea): nothing is ever paid, so a
// purchase fails through OnPurchaseError, and OnPurchaseSuccess is never raised.
using System;
using UnityEngine;

public class OllehStore : MonoBehaviour
{
    private static OllehStore instance;

    /// <summary>The bridge's object, made on first use and kept across scenes.</summary>
    public static OllehStore Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("OllehStore");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<OllehStore>();
            }
            return instance;
        }
    }

    public string appID;

    public event Action<string> OnPurchaseSuccess;
    public event Action<string> OnPurchaseError;

    public void init()
    {
        Debug.Log("OllehStore: init, app " + appID);
    }

    public void purchase(string itemID)
    {
        Debug.Log("OllehStore: purchase " + itemID + " not paid");
        if (OnPurchaseError != null) OnPurchaseError(itemID);
    }
}
