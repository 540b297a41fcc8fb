/*
 * Routes purchases to TStoreManager. init sets its app id from AdditionalData and relays its
 * success and failure callbacks as OnBuyEvent, clearing StillInTransaction. buyItem ignores new
 * requests while one is pending.
 */
using System;
using UnityEngine;

[Serializable]
public class TStoreMenuShop : MenuShop
{
    public override void init()
    {
        base.init();
        TStoreManager.Instance.appID = AdditionalData["appID"];
        TStoreManager.Instance.OnPurchaseSuccess += (string itemID) =>
        {
            StillInTransaction = false;
            if (OnBuyEvent != null) OnBuyEvent(itemID, true);
        };
        TStoreManager.Instance.OnPurchaseFailed += (string itemID) =>
        {
            StillInTransaction = false;
            if (OnBuyEvent != null) OnBuyEvent(itemID, false);
        };

        TStoreManager.Instance.init();
    }

    public override void buyItem(string itemId)
    {
        if (!StillInTransaction)
        {
            StillInTransaction = true;
            TStoreManager.Instance.purchase(itemId);
        }
    }
}
