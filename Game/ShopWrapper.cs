/*
 * Base for shops, holding the purchasable items and the buy and consume events they subscribe to.
 * The default buyItem and consumeItem report success immediately and synchronously, and
 * store-backed shops override them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public abstract class ShopWrapper
{
    public delegate void CancelHandler();
    public delegate void BuyHandler(string id, bool success);
    public delegate void ConsumeHandler(string id, bool success);

    public CancelHandler OnCancelEvent;
    public BuyHandler OnBuyEvent;
    public ConsumeHandler OnConsumeEvent;

    public abstract void init();

    protected List<IBuyable> items = new List<IBuyable>();

    public virtual void buyItem(string itemId)
    {
        if (OnBuyEvent != null) OnBuyEvent(itemId, true);
    }

    public virtual void consumeItem(string itemId)
    {
        if (OnConsumeEvent != null) OnConsumeEvent(itemId, true);
    }

    public List<IBuyable> Items
    {
        get
        {
            return items;
        }
    }
    /// <summary>
    /// Keeps Items order and adds each item once even if its id is listed twice; filters {"gun",
    /// "gun"} yields one gun entry.
    /// </summary>
    public List<IBuyable> filteredItems(string[] filters)
    {
        List<IBuyable> filteredItems = new List<IBuyable>();
        foreach (IBuyable item in Items)
        {
            foreach (var filtre in filters)
            {
                if (item.getID() == filtre)
                {
                    filteredItems.Add(item);
                    break;
                }
            }
        }
        return filteredItems;
    }
}
