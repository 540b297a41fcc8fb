/*
 * Defines the in-race consumable items and the model that sells them. QuickShopItem keeps one
 * price pair per GameType and, after init, listens to its shop's OnBuyEvent. QuickShopModel
 * gathers the items from GameManager.Instance.MicropaymentsManager and calls init on each so they
 * listen to it. It inherits a buyItem that reports success at once. Subclasses such as RocketsItem
 * and ShieldItem then charge the player and grant their goods inside that event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public abstract class QuickShopItem : IBuyable
{
    public string id;

    [Serializable]
    public class QuickShopPrice
    {
        public GameType PriceForGameType;
        public int HardPrice;
        public int SoftPrice;
    }

    /// <summary>
    /// Needs at least one entry, because the price properties fall back to Prices[0] when no entry
    /// matches the current GameDeployType.
    /// </summary>
    public List<QuickShopPrice> Prices = new List<QuickShopPrice>();

    /// <summary>
    /// Reads or writes the entry for the current GameDeployType, otherwise the first entry; with
    /// only a WorldPaid entry, a Premium build reads and writes that WorldPaid entry.
    /// </summary>
    public int HardPrice
    {
        get
        {
            return Prices.Any(price => price.PriceForGameType == GameManager.Instance.GameDeployType) ? Prices.First(price => price.PriceForGameType == GameManager.Instance.GameDeployType).HardPrice : Prices[0].HardPrice;
        }
        set
        {
            if (Prices.Any(price => price.PriceForGameType == GameManager.Instance.GameDeployType))
            {
                Prices.First(price => price.PriceForGameType == GameManager.Instance.GameDeployType).HardPrice = value;
            }
            else
            {
                Prices[0].HardPrice = value;
            }
        }
    }

    public int SoftPrice
    {
        get
        {
            return Prices.Any(price => price.PriceForGameType == GameManager.Instance.GameDeployType) ? Prices.First(price => price.PriceForGameType == GameManager.Instance.GameDeployType).SoftPrice : Prices[0].SoftPrice;
        }
        set
        {
            if (Prices.Any(price => price.PriceForGameType == GameManager.Instance.GameDeployType))
            {
                Prices.First(price => price.PriceForGameType == GameManager.Instance.GameDeployType).SoftPrice = value;
            }
            else
            {
                Prices[0].SoftPrice = value;
            }
        }
    }

    protected ShopWrapper shopManager;

    //IBuyable
    public virtual void buyEvent(string id, bool success)
    {
        if (this.id == id && success)
        {
            GA.API.Design.NewEvent(string.Format("Consumable Bought {0}", id));
            GA.API.Business.NewEvent("Consumable", id, 1);
        }
    }

    /// <summary>
    /// Must run before buy, since it stores the shop and subscribes buyEvent, where a purchase
    /// takes effect.
    /// </summary>
    public void init(ShopWrapper shopManager)
    {
        this.shopManager = shopManager;
        this.shopManager.OnBuyEvent += buyEvent;
    }

    public void buy()
    {
        shopManager.buyItem(id);
    }

    public string getName()
    {
        return id;
    }

    public string getID()
    {
        return id;
    }
}
[Serializable]
public class QuickShopModel : ShopWrapper 
{
    protected PlayerShip playerShip;
    private int _quickRespawnBaseHard = 0;
    private int _quickRespawnBaseSoft = 0;

    public RocketsItem rockets
    {
        get
        {
            return GameManager.Instance.MicropaymentsManager.rockets;
        }
    }
    public GunAmmoItem gun
    {
        get
        {
            return GameManager.Instance.MicropaymentsManager.gun;
        }
    }
    public MinesItem mines
    {
        get
        {
            return GameManager.Instance.MicropaymentsManager.mines;
        }
    }
    public NitroItem nitros
    {
        get
        {
            return GameManager.Instance.MicropaymentsManager.nitros;
        }
    }
    public ShieldItem shields
    {
        get
        {
            return GameManager.Instance.MicropaymentsManager.shields;
        }
    }
    public QuickRespawnItem respawns
    {
        get
        {
            return GameManager.Instance.MicropaymentsManager.respawns;
        }
    }
    /// <summary>
    /// Builds a new array on every read: the manager's moneys first, then its exchangeablePacks,
    /// each cast to MoneyItem. Callers compare the items it holds, not the array itself.
    /// </summary>
    public MoneyItem[] moneys
    {
        get
        {
            List<MoneyItem> moneyItems = new List<MoneyItem>();
            for (int i = 0; i < GameManager.Instance.MicropaymentsManager.moneys.Length; i++)
            {
                moneyItems.Add(GameManager.Instance.MicropaymentsManager.moneys[i]);
            }
            for (int i = 0; i < GameManager.Instance.MicropaymentsManager.exchangeablePacks.Length; i++)
            {
                moneyItems.Add((MoneyItem)GameManager.Instance.MicropaymentsManager.exchangeablePacks[i]);
            }
            return moneyItems.ToArray();
        }
    }

    /// <summary>
    /// Clears items first so a repeat call does not duplicate entries. The respawn base prices are
    /// cached here for BuyQuickRespawn. Each item's init then subscribes it to this shop's
    /// OnBuyEvent.
    /// </summary>
    public override void init()
    {
        items.Clear();
        items.Add(GameManager.Instance.MicropaymentsManager.rockets);
        items.Add(GameManager.Instance.MicropaymentsManager.gun);
        items.Add(GameManager.Instance.MicropaymentsManager.mines);
        items.Add(GameManager.Instance.MicropaymentsManager.nitros);
        items.Add(GameManager.Instance.MicropaymentsManager.shields);
        items.Add(GameManager.Instance.MicropaymentsManager.respawns);

        _quickRespawnBaseHard = GameManager.Instance.MicropaymentsManager.respawns.HardPrice;
        _quickRespawnBaseSoft = GameManager.Instance.MicropaymentsManager.respawns.SoftPrice;

        foreach (var moneyItem in moneys)
        {
            items.Add(moneyItem);
        }

        foreach (IBuyable item in items)
        {
            item.init(this);
        }
    }
    public PlayerShip PlayerShip
    {
        get
        {
            return playerShip;
        }
        set
        {
            playerShip = value;
        }
    }
    /// <summary>
    /// Pins the respawn item to the prices cached in init, both for the purchase and afterwards, so
    /// the charge is made at the base prices and the item is left at them.
    /// </summary>
    public void BuyQuickRespawn()
    {
        respawns.HardPrice = _quickRespawnBaseHard;
        respawns.SoftPrice = _quickRespawnBaseSoft;
        buyItem(respawns.getID());
        respawns.HardPrice = _quickRespawnBaseHard;
        respawns.SoftPrice = _quickRespawnBaseSoft;
    }

    /// <summary>
    /// Keeps the base behaviour: OnBuyEvent is raised synchronously with success true, so items
    /// charge the player before this returns.
    /// </summary>
    public override void buyItem(string itemId)
    {
        base.buyItem(itemId);
    }

    /// <summary>
    /// Matches by id and returns null when nothing matches, including for a null itemId.
    /// </summary>
    public IBuyable GetItem(string itemId)
    {
        return items.Find(b => b.getID().Equals(itemId));
    }
    public MenuShop GetMenuShop()
    {
        return GameManager.Instance.shop;
    }

}
