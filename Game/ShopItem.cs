/*
 * Store item whose ownership is kept through PreferencesWrapper under the key id + "bought". A
 * successful buy marks a non-consumable item bought at once. A consumable item asks the shop to
 * consume it and is marked when OnConsumeEvent comes back; subclasses such as RemoveAdsItem
 * override consumeEvent.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopItem : IBuyable
{
    public string id;
    public bool isConsumable;

    protected ShopWrapper shopManager;
    protected bool bought;

    public void init(ShopWrapper shopManager)
    {
        bought = PreferencesWrapper.loadBoolPropery(id + "bought");
        this.shopManager = shopManager;
        this.shopManager.OnBuyEvent += buyEvent;
        if (isConsumable)
        {
            this.shopManager.OnConsumeEvent += consumeEvent;
        }
    }
    public bool Bought
    {
        get
        {
            return bought;
        }
        protected set
        {
            bought = value;
            PreferencesWrapper.savePropery(id + "bought", value);
        }
    }

    /// <summary>
    /// Does nothing once Bought is set, so an owned item is not bought twice.
    /// </summary>
    public virtual void buy()
    {
        if (!Bought)
        {
            shopManager.buyItem(id);
        }
    }

    protected void buyEvent(string id, bool success)
    {
        if (this.id == id && success)
        {
            if (!isConsumable)
            {
                consumeEvent(id, success);
            }
            else
            {
                shopManager.consumeItem(id);
            }
        }
    }

    protected virtual void consumeEvent(string id, bool success)
    {
        if (this.id == id && success)
        {
            Bought = true;
        }
    }

    public virtual string getName()
    {
        return id;
    }
    public string getID()
    {
        return id;
    }
}
