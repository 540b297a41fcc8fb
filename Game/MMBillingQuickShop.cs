/*
 * Routes quick-shop purchases by item type: money packs that are not exchangeable go to the China
 * payment controller, and every other known item goes through the base quick-shop purchase.
 * Unknown ids are ignored.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class MMBillingQuickShop : QuickShopModel {

    private const string PAYCODE = "Paycode";

    public MMBillingQuickShop() : base() { }

    public override void init() {
        base.init();
    }

    public override void buyItem(string itemId) {
        IBuyable item = items.FirstOrDefault(i => i.getID().Equals(itemId));
        if (item == null) {
            return;
        }
        // Exchangeable packs are also MoneyItems, so they must be excluded here to keep them on
        // the base purchase path.
        bool plainMoney = item is MoneyItem && !GameManager.Instance.MicropaymentsManager.exchangeablePacks.Contains(item);
        if (plainMoney) {
            ChinaIAPController.Instance.Order(itemId);
        }
        else {
            base.buyItem(itemId);
        }
    }

} // class
