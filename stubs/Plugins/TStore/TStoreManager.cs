// Stand-in for TStoreManager (T store billing bridge, SK Korea): nothing is ever paid, so a
// purchase fails through OnPurchaseFailed, and OnPurchaseSuccess is never raised.
using System;
using UnityEngine;

public class TStoreManager : MonoBehaviour
{
    private static TStoreManager instance;

    /// <summary>The bridge's object, made on first use and kept across scenes.</summary>
    public static TStoreManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("TStoreManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TStoreManager>();
            }
            return instance;
        }
    }

    public string appID;

    public event Action<string> OnPurchaseSuccess;
    public event Action<string> OnPurchaseFailed;

    public void init()
    {
        Debug.Log("TStoreManager: init, app " + appID);
    }

    public void purchase(string itemID)
    {
        Debug.Log("TStoreManager: purchase " + itemID + " not paid");
        if (OnPurchaseFailed != null) OnPurchaseFailed(itemID);
    }
}
