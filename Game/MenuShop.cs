/*
 * Builds the menu shop's catalogue from the micropayments manager and picks which money pack to
 * offer for a shortfall. init fills items, the pack arrays and AllowedMoneys for the current
 * deploy type, then binds each item to this shop. The selection helpers filter the manager's money
 * packs down to AllowedMoneys, so they give useful answers only after init. Subclasses override
 * buyItem and RestoreTransactions to talk to a specific store.
 */
using System.Collections.Generic;
using System;
using System.Linq;

[System.Serializable]
public class MenuShop : ShopWrapper {

    /// <summary>
    /// Additional data of the current micropayments plugin
    /// </summary>
    public Dictionary<string, string> AdditionalData;

    public List<string> AllowedMoneys = new List<string>();
    public UnlockLevelsItem[] unlocks;
    public MoneyItem[] moneys;
    public ExchangeableMoneyItem[] exchangeables;
    public UnlockGameItem unlockGame;
    public RemoveAdsItem removeAds;

    
    bool _transactionPending = false;
    /// <summary>
    /// A one-pending-purchase guard. Store callbacks in subclasses clear it, and quick shops read
    /// and set it as well.
    /// </summary>
    public bool StillInTransaction { get { return _transactionPending; } set { _transactionPending = value; } }

    public override void init() {


        AdditionalData = GameManager.Instance.MicropaymentsManager.CurrentPlugin.GetAdditionalData();

        // Clearing first lets init be called again without duplicating items. AllowedMoneys is not
        // cleared, though, so a repeat call appends the same ids again, which Contains checks
        // tolerate.
        items.Clear();

        foreach (var unlockItem in GameManager.Instance.MicropaymentsManager.unlocks) {
            items.Add(unlockItem);
        }

        foreach (var money in GameManager.Instance.MicropaymentsManager.moneys) {
            items.Add(money);
        }

        // Exchangeable packs are sold only in the China build. Elsewhere they stay out of items
        // and cannot be bought or looked up.
        if (GameManager.Instance.GameDeployType == GameType.China)
        {
            foreach (var money in GameManager.Instance.MicropaymentsManager.exchangeablePacks)
            {
                items.Add(money);
            }
        }

        // Values already set on the serialized object win, and the manager's value is only a
        // fallback. unlockGame and removeAds are added to items either way.
        if (unlockGame == null)
            unlockGame = GameManager.Instance.MicropaymentsManager.unlockGame;
        items.Add(unlockGame);

        if (moneys == null)
            moneys = GameManager.Instance.MicropaymentsManager.moneys;

        if (unlocks == null)
            unlocks = GameManager.Instance.MicropaymentsManager.unlocks;

        if (removeAds == null) {
            removeAds = GameManager.Instance.MicropaymentsManager.removeAds;
        }
        items.Add(removeAds);


        // These ids whitelist which money packs the selection helpers below may return, and the
        // set depends on the deploy type.
        if (GameManager.Instance.GameDeployType == GameType.China)
        {
            AllowedMoneys.Add("1");
            AllowedMoneys.Add("2");
            AllowedMoneys.Add("3");
            AllowedMoneys.Add("4");
            AllowedMoneys.Add("5");
            AllowedMoneys.Add("6");
            AllowedMoneys.Add("7");
            AllowedMoneys.Add("8");
            AllowedMoneys.Add("ex01");
            AllowedMoneys.Add("ex02");
        }
        else
        {
            AllowedMoneys.Add("world1");
            AllowedMoneys.Add("world2");
            AllowedMoneys.Add("world3");
            AllowedMoneys.Add("world4");
            AllowedMoneys.Add("world5");
            AllowedMoneys.Add("world6");
            AllowedMoneys.Add("world7");
        }

        items.TrimExcess();
        // Every item, including ones added by subclasses before this point, gets a back-reference
        // to this shop.
        foreach (IBuyable i in items) {
            i.init(this);
        }
    }


    public virtual void RestoreTransactions() {

    }

    /// <summary>
    /// Returns an empty string when diamonds were converted on the spot. Otherwise it returns the
    /// id of a pack to buy.
    /// </summary>
    public string ExchangeDiamondsToCoins(int requiredSoftMoney, int requiredHardMoney)
    {
        var player = GameManager.Instance.dummy.player;
        var moneyPacks = GameManager.Instance.MicropaymentsManager.moneys.Where(moneyPack => AllowedMoneys.Contains(moneyPack.getID())).ToArray();

        // These are the allowed packs whose positive hardMoney the player can already afford,
        // cheapest first.
        MoneyItem[] availableMoney = moneyPacks.Where(moneyPack => moneyPack.hardMoney > 0 && moneyPack.hardMoney<=player.BigPoints).OrderBy(moneyPack => moneyPack.hardMoney).ToArray(); 

        if (availableMoney.Length > 0)
        {
            int diamonds = requiredSoftMoney % 100 + 1;
            if (diamonds <= player.BigPoints)
            {
                // The cheapest affordable pack is converted at 100 coins per diamond. For a pack
                // with hardMoney 5, BigPoints drops by 5 and SmallPoints rises by 500.
                player.BigPoints -= availableMoney[0].hardMoney;
                player.SmallPoints += availableMoney[0].hardMoney*100;
                return string.Empty;
            }
            else
            {
                UnityEngine.Debug.LogWarning("Insufficient diamonds to make changes -> check code");
                return string.Empty;
            }
        }

        // No pack is affordable, so the target is the coins still needed plus the current balance.
        int totalDiamondsRequired = requiredSoftMoney % 100 + 1 + player.BigPoints;
        availableMoney = moneyPacks.Where(moneyPack => moneyPack.hardMoney >= totalDiamondsRequired).OrderBy(moneyPack => moneyPack.hardMoney).ToArray();

        // Returns the smallest pack that covers the target, falling back to the largest allowed
        // pack. With no allowed packs, ElementAt(-1) throws ArgumentOutOfRangeException.
        return availableMoney.Length == 0 ? moneyPacks.OrderBy(moneyPack => moneyPack.hardMoney).ElementAt(moneyPacks.Count() - 1).getID() : availableMoney.ElementAt(0).getID();
    }

    /// <summary>
    /// Returns optimal moneyID for <b>softMoney</b> request if <b>GameType.World</b>, otherwise for <b>hardMoney</b>
    /// </summary>
    /// <param name="requiredSoftMoney">Required soft money</param>
    /// <param name="requiredHardMoney">Required hard amount of money</param>
    public string GetOptimalMoneyId(int requiredSoftMoney, int requiredHardMoney)
    {
        // China sells by hard currency and other builds sell by soft currency, so each branch
        // compares a different pack field.
        if (GameManager.Instance.GameDeployType == GameType.China)
            return GetOptimalChinaMoneyId(requiredHardMoney);
        else
            return GetOptimalWorldMoneyId(requiredSoftMoney);
    }

    /// <summary>
    /// Returns optimal moneyID for <b>hardMoney</b> request
    /// </summary>
    /// <param name="requiredHardMoney">Required money to fill</param>
    string GetOptimalChinaMoneyId(int requiredHardMoney)
    {
        var moneyPacks = GameManager.Instance.MicropaymentsManager.moneys.Where(moneyPack => AllowedMoneys.Contains(moneyPack.getID())).ToArray();
        // Picks the cheapest pack that still covers the need. With hardMoney values 10, 50 and 100
        // and a need of 30, the candidates are 50 and 100, and the 50 pack is chosen.
        MoneyItem[] availableMoney = moneyPacks.Where(moneyPack => moneyPack.hardMoney >= requiredHardMoney).OrderBy(moneyPack => moneyPack.hardMoney).ToArray();

        return availableMoney.Length == 0 ? moneyPacks.OrderBy(moneyPack => moneyPack.hardMoney).ElementAt(moneyPacks.Count() - 1).getID() : availableMoney.ElementAt(0).getID();
    }

    /// <summary>
    /// Returns optimal moneyID for <b>softMoney</b> request
    /// </summary>
    /// <param name="requiredSoftMoney">Required money to fill</param>
    string GetOptimalWorldMoneyId(int requiredSoftMoney)
    {
        var moneyPacks = GameManager.Instance.MicropaymentsManager.moneys.Where(moneyPack => AllowedMoneys.Contains(moneyPack.getID())).ToArray();
        // With softMoney values 100, 500 and 1000 and a need of 300, the result is the 500 pack. A
        // need of 2000 matches nothing, so the fallback below returns the 1000 pack.
        MoneyItem[] availableMoney = moneyPacks.Where(moneyPack => moneyPack.softMoney >= requiredSoftMoney).OrderBy(moneyPack => moneyPack.softMoney).ToArray();

        // If no allowed pack exists, this throws the same way as the other helpers.
        return availableMoney.Length == 0 ? moneyPacks.OrderBy(moneyPack => moneyPack.softMoney).ElementAt(moneyPacks.Count() - 1).getID() : availableMoney.ElementAt(0).getID();
    }
}
