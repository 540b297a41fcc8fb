// Stand-in for ChinaIAPController (China Mobile MM billing bridge): nothing is ever paid, so an
// order fails through OrderFailed. Only a test's own CompletePendingPurchase call makes the order
// last asked for succeed through OrderSucceeded. (The game's MMBillingQuickShop listens to
// neither.)
using System;
using UnityEngine;

public class ChinaIAPController : MonoBehaviour
{
    private static ChinaIAPController instance;
    private string pendingItemID;

    /// <summary>The bridge's object, made on first use and kept across scenes.</summary>
    public static ChinaIAPController Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("ChinaIAPController");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ChinaIAPController>();
            }
            return instance;
        }
    }

    public event Action<string> OrderSucceeded;
    public event Action<string> OrderFailed;

    public void Order(string itemID)
    {
        Debug.Log("ChinaIAPController: order " + itemID + " not paid");
        pendingItemID = itemID;
        if (OrderFailed != null) OrderFailed(itemID);
    }

    /// <summary>Not part of the bridge, for tests only: the order last asked for succeeds.</summary>
    public void CompletePendingPurchase()
    {
        if (pendingItemID == null) return;
        var itemID = pendingItemID;
        pendingItemID = null;
        if (OrderSucceeded != null) OrderSucceeded(itemID);
    }
}
