/*
 * Connects the menu shop to the OpenIAB billing plugin for the Nokia store. init builds the
 * catalogue, copies item ids into _skuses, subscribes to the plugin events, maps skus to store
 * product ids and then starts OpenIAB. Progress is tracked in a flag set: low bits mean waiting
 * and high bits hold outcomes. Callbacks clear the waiting bits, and a successful purchase is
 * reported through OnBuyEvent and then consumed.
 */
using System.Collections.Generic;
using System;
using OnePF;
using System.Linq;
using UnityEngine;

public class NokiaXMenuShop : MenuShop {

    string[] _skuses = new string[] { };
    string[] _dowloadSkuses = new string[] { };
    List<SkuDetails> _googleSkuses;
    OpenIAB openIAB;
    /// <summary>
    /// Bit flags from State. Several can be set at once, so they are tested and changed with
    /// bitwise operators.
    /// </summary>
    NokiaXMenuShop.State _state;

    public NokiaXMenuShop.State ShopState
    {
        get { return _state; }
        set { _state = value; }
    }

    public override void init()
    {
        Debug.Log("Init Nokia Menu Shop");
        base.init();

        // This has to run after base.init because the sku list is copied from the items it fills.
        SetSKUS();

        // Handlers are bound before OpenIAB.init so that billing-support callbacks fired during
        // startup are caught. Each init call adds another set of handlers.
        BindAllEvents();
        InitNokiaIAB();
    }

    void SetSKUS()
    {
        _skuses = new string[items.Count];
        for (int i = 0; i < _skuses.Length; i++)
        {
            _skuses[i] = items[i].getID();
        }
    }

    void BindAllEvents()
    {
        //bind events
        OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
        OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
        OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
        OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
        OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceded;
        OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
        OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
        OpenIABEventManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
    }

    void InitNokiaIAB()
    {
        // A second call only logs an error and continues with initialisation.
        if ((_state & State.WaitingForBillingSupportCheck) == State.WaitingForBillingSupportCheck)
        {
            Debug.LogError("Already waiting for NokiaIAB to init. Did you called method twice?");
        }
        else
        {
            _state |= State.WaitingForBillingSupportCheck;
        }

        _googleSkuses = new List<SkuDetails>();

        string googleProductId = "";

        foreach (var sku in _skuses)
        {
            googleProductId = null;
            // Only skus that have an entry in the plugin's additional data get mapped, each under
            // the sku with "world" put in front of it. Skus without an entry are skipped.
            AdditionalData.TryGetValue(sku, out googleProductId);
            if (googleProductId != null)
            {
                Debug.Log(string.Format("Map sku for 'world'id{0} set product id{1}", sku, googleProductId));
                OpenIAB.mapSku("world" + sku, OpenIAB_Android.STORE_NOKIA, googleProductId);
            }
        }

        Options o = new Options();
        OpenIAB.init(o);
    }

    public override void buyItem(string itemId)
    {
        Debug.Log(string.Format("Try buy item id {0}", itemId));
        // Only one purchase may be outstanding. The flag is cleared only by the purchase success
        // or failure callbacks.
        if ((_state & State.WaitingForPurchaseReply) == State.WaitingForPurchaseReply)
        {
            string error = string.Format("Some purchase already pending.", new object[0]);
            Debug.Log(error);
            return;
        }
        _state |= State.WaitingForPurchaseReply;
        OpenIAB.purchaseProduct(itemId, string.Empty);
    }

    public void consumeItem(Purchase item)
    {
        OpenIAB.consumeProduct(item);
    }

    public override void consumeItem(string itemId)
    {
    }

    /// <summary>
    /// Always returns an empty string whatever id is passed.
    /// </summary>
    public string GetProductPrice(int itemId)
    {

        string price = string.Empty;
        return price;
    }

    void OnBillingSupported()
    {
        Debug.Log("Billing is supported");
        _state &= ~State.WaitingForBillingSupportCheck;
        _state |= State.BillingIsSupported;
        _state &= ~State.BillingSupportFailed;
    }

    void OnBillingNotSupported(string errorCode)
    {
        Debug.Log("Billing is NOT supported. Error code = " + errorCode);
        _state &= ~State.WaitingForBillingSupportCheck;
        _state &= ~State.BillingIsSupported;
        _state |= State.BillingSupportFailed;
    }

    void OnQueryInventorySucceeded(Inventory inventory)
    {
        // Every purchase still in the Purchased state is consumed again, and each one's sku
        // details are collected into _googleSkuses.
        var purchases = inventory.GetAllPurchases();
        Debug.Log("Successed to query inventory");
        _state &= ~State.WaitingForInventoryQueried;
        _state |= State.InventoryQueried;
        _state &= ~State.InventoryQueryFailed;
        foreach (var p in purchases)
        {
            if (p.purchaseState == OnePF.Purchase.ePurchaseState.Purchased)
            {
                OpenIAB.consumeProduct(p);
            }
            _googleSkuses.Add(inventory.GetSkuDetails(p.Sku));
        }

        purchases.Clear();
    }

    void OnQueryInventoryFailed(string errorCode)
    {
        Debug.Log("FAILED to query inventory. Error code = " + errorCode);
        _state &= ~State.WaitingForInventoryQueried;
        _state &= ~State.InventoryQueried;
        _state |= State.InventoryQueryFailed;
    }

    void OnPurchaseSucceded(Purchase purchase)
    {
        Debug.Log("Succesed to purchase");
        // The pending flag is cleared before the lookup, so a sku missing from Items still
        // unblocks the next purchase.
        _state &= ~State.WaitingForPurchaseReply;
        IBuyable item = Items.FirstOrDefault(i => i.getID().Equals(purchase.Sku));
        if (item != null)
        {
            // The purchase is consumed only after a subscriber has been told. If nobody listens,
            // it is left unconsumed.
            if (OnBuyEvent != null)
            {
                OnBuyEvent(purchase.Sku, true);
                OpenIAB.consumeProduct(purchase);
            }
            else
            {
                Debug.Log("Nie zostalo nic podpiete pod OnBuyEvent");
            }
            return;

        }

    }

    void OnPurchaseFailed(string error)
    {
        _state &= ~State.WaitingForPurchaseReply;
        Debug.Log("Purchase failed: " + error);
    }

    /// <summary>
    /// Apart from logging, this does nothing further in either branch.
    /// </summary>
    void OnConsumePurchaseSucceeded(Purchase purchase)
    {
        Debug.Log("Succesed to purchase consumable");

        IBuyable item = Items.FirstOrDefault(i => i.getID().Equals(purchase.Sku));
        if (item != null)
        {
            if (OnBuyEvent == null)
            {
                Debug.Log("Nie zostalo nic podpiete pod OnBuyEvent");
                return;
            }
        }
    }

    void OnConsumePurchaseFailed(string error)
    {
        Debug.Log("Consume purchase failed: " + error);
    }

    /// <summary>
    /// Waiting states use bits 0 to 3 and outcomes use bits 8 to 13, so the two groups never
    /// overlap. AllFlags covers the low 16 bits.
    /// </summary>
    [FlagsAttribute]
    public enum State
    {
        None = 0,
        WaitingForBillingSupportCheck = 1 << 0,
        WaitingForInventoryQueried = 1 << 1,
        WaitingForPurchaseReply = 1 << 2,
        WaitingForConsumablePurchaseReply = 1 << 3,

        BillingIsSupported = 1 << 8,
        InventoryQueried = 1 << 9,
        BillingSupportFailed = 1 << 12,
        InventoryQueryFailed = 1 << 13,

        AllFlags = 0xffff
    }

} // class
