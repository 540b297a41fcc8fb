// Stand-in for OpenIAB's OnePF.OpenIAB and OnePF.OpenIAB_Android (OpenIAB in-app billing plug-in):
// billing answers supported but nothing is ever paid, so a purchase fails through
// OpenIABEventManager.purchaseFailedEvent, and so does consuming one (nothing is owned).
using UnityEngine;

namespace OnePF
{
    public class OpenIAB
    {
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
            OpenIABEventManager.RaisePurchaseFailed("Purchase of " + sku + " was not paid");
        }

        public static void consumeProduct(Purchase purchase)
        {
            OpenIABEventManager.RaiseConsumePurchaseFailed(purchase.Sku + " is not owned");
        }
    }

    public static class OpenIAB_Android
    {
        public const string STORE_NOKIA = "nokia";
    }
}
