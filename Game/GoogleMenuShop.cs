using System;

/// <summary>
/// Shop over the Google Play store: purchases are asked of the store, which reports them paid or
/// not, and prices are the ones the store lists.
/// </summary>
[Serializable]
public class GoogleMenuShop : MenuShop
{
    private GooglePlayBilling store = new GooglePlayBilling();

    public override void init()
    {
        base.init();

        store.OnPurchaseSuccess += (string itemID) =>
        {
            StillInTransaction = false;
            if (OnBuyEvent != null) OnBuyEvent(itemID, true);
        };
        store.OnPurchaseFailed += (string itemID) =>
        {
            StillInTransaction = false;
            if (OnBuyEvent != null) OnBuyEvent(itemID, false);
        };
    }

    public override void buyItem(string itemId)
    {
        // While a purchase is pending, further requests are dropped.
        if (StillInTransaction)
            return;

        StillInTransaction = true;
        store.purchase(itemId);
    }

    public string GetProductPrice(string itemId)
    {
        return store.GetPrice(itemId);
    }
}
