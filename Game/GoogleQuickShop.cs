using System.Linq;
using UnityEngine;

/// <summary>
/// Quick shop of the Google Play build: money packs are bought at the store through the menu shop;
/// everything else is paid with the player's coins and diamonds.
/// </summary>
[System.Serializable]
public class GoogleQuickShop : QuickShopModel {

    public override void buyItem(string itemId) {
        IBuyable item = items.FirstOrDefault(i => i.getID().Equals(itemId));
        if (item == null) {
            return;
        }
        bool plainMoney = item is MoneyItem && !GameManager.Instance.MicropaymentsManager.exchangeablePacks.Contains(item);
        if (plainMoney) {
            GameManager.Instance.MicropaymentsManager.MenuShop.buyItem(itemId);
        }
        else {
            base.buyItem(itemId);
        }
    }

} // class
