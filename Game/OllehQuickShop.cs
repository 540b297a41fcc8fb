/*
 * Quick shop for the Olleh build. It shares the menu shop's transaction flag so that only one
 * purchase runs across both shops, and it sends money packs straight to the Olleh store.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class OllehQuickShop : QuickShopModel {

    public OllehQuickShop() : base() { }

    public override void init() {
        base.init();
    }

    public override void buyItem(string itemId) {
        // Requests made while any purchase is pending are dropped, not queued.
        if (GetMenuShop().StillInTransaction) {
            return;
        }
        IBuyable item = items.FirstOrDefault(i => i.getID().Equals(itemId));
        if (item == null) {
            return;
        }

        // The flag is set for both branches, before the item type is checked.
        GetMenuShop().StillInTransaction = true;

        if (item is MoneyItem) {
			OllehStore.Instance.purchase(itemId);
        }

        else {
            base.buyItem(itemId);
        }
    }
} // class
