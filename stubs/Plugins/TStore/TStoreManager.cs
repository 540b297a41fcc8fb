// Stand-in for TStoreManager (T store billing bridge, SK Korea): nothing is ever paid, so a
// purchase fails through OnPurchaseFailed. Only a test's own CompletePendingPurchase call makes
// the purchase last asked for succeed.
using System;
using UnityEngine;

public class TStoreManager : MonoBehaviour
{
    private static TStoreManager instance;
    private string pendingItemID;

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
        pendingItemID = itemID;
        if (OnPurchaseFailed != null) OnPurchaseFailed(itemID);
    }

    /// <summary>Not part of the bridge, for tests only: the purchase last asked for succeeds.</summary>
    public void CompletePendingPurchase()
    {
        if (pendingItemID == null) return;
        var itemID = pendingItemID;
        pendingItemID = null;
        if (OnPurchaseSuccess != null) OnPurchaseSuccess(itemID);
    }
}
