// Stands in for the Google Play in-app billing plug-in: the store's client that the game creates,
// asks to buy a product and asks for a product's price. No store is reached here: every purchase
// answers unpaid through OnPurchaseFailed, and the store lists no prices. Only a test may make the
// purchase last asked for succeed, through CompletePendingPurchase; nothing in the game calls it.
using System;

public class GooglePlayBilling
{
    private static GooglePlayBilling pendingClient;
    private static string pendingProductId;

    public event Action<string> OnPurchaseSuccess;
    public event Action<string> OnPurchaseFailed;

    /// <summary>Asks the store for the product; the store answers unpaid at once.</summary>
    public void purchase(string productId)
    {
        pendingClient = this;
        pendingProductId = productId;
        if (OnPurchaseFailed != null) OnPurchaseFailed(productId);
    }

    /// <summary>The store's price of the product: an empty string, as the store lists none.</summary>
    public string GetPrice(string productId)
    {
        return string.Empty;
    }

    /// <summary>Not the plug-in's API, for tests only: the store reports the purchase last asked
    /// for as paid, once.</summary>
    public static void CompletePendingPurchase()
    {
        GooglePlayBilling client = pendingClient;
        string productId = pendingProductId;
        pendingClient = null;
        pendingProductId = null;
        if (client != null && client.OnPurchaseSuccess != null) client.OnPurchaseSuccess(productId);
    }
}
