// Stand-in for OpenIAB's OnePF.OpenIAB and OnePF.OpenIAB_Android (OpenIAB in-app billing plug-in):
// billing answers supported but nothing is ever paid, so a purchase fails through
// OpenIABEventManager.purchaseFailedEvent. Only a test's own CompletePendingPurchase call makes
// the purchase last asked for succeed.
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public class OpenIAB
    {
        private static string pendingSku;
        private static readonly HashSet<string> owned = new HashSet<string>();

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            Debug.Log("OpenIAB: sku " + sku + " is " + storeSku + " in " + storeName);
        }

        public static void init(Options options)
        {
            Debug.Log("OpenIAB: init");
            OpenIABEventManager.RaiseBillingSupported();
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            Debug.Log("OpenIAB: purchase " + sku + " not paid");
            pendingSku = sku;
            OpenIABEventManager.RaisePurchaseFailed("Purchase of " + sku + " was not paid");
        }

        public static void consumeProduct(Purchase purchase)
        {
            if (owned.Remove(purchase.Sku))
                OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase);
            else
                OpenIABEventManager.RaiseConsumePurchaseFailed(purchase.Sku + " is not owned");
        }

        /// <summary>Not OpenIAB API, for tests only: the purchase last asked for succeeds.</summary>
        public static void CompletePendingPurchase()
        {
            if (pendingSku == null) return;
            var purchase = new Purchase { Sku = pendingSku, purchaseState = Purchase.ePurchaseState.Purchased };
            pendingSku = null;
            owned.Add(purchase.Sku);
            OpenIABEventManager.RaisePurchaseSucceeded(purchase);
        }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_NOKIA = "nokia";
    }
}
