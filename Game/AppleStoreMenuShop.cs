/*
 * On init, this menu shop for the iOS store replaces the allowed product ids with one of three
 * fixed sets. Single-player deploys get four ids prefixed "ios"; other deploys get seven "world"
 * ids, or six ids ending in "s" when the deploy has the "iOSfree" tag. The remaining overrides
 * defer to MenuShop.
 */
using UnityEngine;
using System;

[Serializable]
public class AppleStoreMenuShop : MenuShop
{
    /// <summary>
    /// Only stored and exposed here; nothing in this class reads it.
    /// </summary>
    private bool transactionPending = false;

    public bool TransactionPending
    {
        get { return transactionPending; }
        set { transactionPending = value; }
    }

    public override void init()
    {
        base.init();
        Debug.Log("AppleStoreMenuShop.init");

        // Clearing first makes a second init call replace the list instead of appending duplicate
        // ids.
        AllowedMoneys.Clear();

        if (GameManager.Instance.GameDeployType == GameType.SinglePlayer)
        {
            AllowedMoneys.Add("ios1");
            AllowedMoneys.Add("ios2");
            AllowedMoneys.Add("ios3");
            AllowedMoneys.Add("ios4");
        }
        else if (!DeployManager.ValidateTag("iOSfree"))
        {
            AllowedMoneys.Add("world1");
            AllowedMoneys.Add("world2");
            AllowedMoneys.Add("world3");
            AllowedMoneys.Add("world4");
            AllowedMoneys.Add("world5");
            AllowedMoneys.Add("world6");
            AllowedMoneys.Add("world7");
        }
        else
        {
            AllowedMoneys.Add("world1s");
            AllowedMoneys.Add("world2s");
            AllowedMoneys.Add("world3s");
            AllowedMoneys.Add("world4s");
            AllowedMoneys.Add("world5s");
            AllowedMoneys.Add("world6s");
        }
    }

    public override void RestoreTransactions()
    {
        base.RestoreTransactions();
    }

    public override void buyItem(String itemId)
    {
        base.buyItem(itemId);
    }

    public override void consumeItem(String itemId)
    {
        base.consumeItem(itemId);
    }

    public string GetProductPrice(String itemId)
    {
        Debug.Log("AppleStoreMenuShop.GetProductPrice");

        return string.Empty;
    }
}
