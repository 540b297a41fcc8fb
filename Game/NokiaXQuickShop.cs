/*
 * Quick shop for the Nokia build that sends money-pack purchases to the Nokia menu shop and
 * handles everything else itself.
 */
using System.Linq;
using UnityEngine;

public class NokiaXQuickShop : QuickShopModel {

    private NokiaXMenuShop nokiaShop;

    public NokiaXQuickShop() : base() { }

    public override void init() {
        
        // This is null if the menu shop is some other type, and then buying a money item throws
        // NullReferenceException.
        nokiaShop = GameManager.Instance.MicropaymentsManager.MenuShop as NokiaXMenuShop;
        base.init();
    }

    public override void buyItem(string itemId) {
        IBuyable item = items.FirstOrDefault(i => i.getID().Equals(itemId));
        
        if (item == null) {
            return;
        }

        // Real-money packs need the store billing flow, while other items are bought with in-game
        // currency by the base class.
        if (item is MoneyItem) {
            nokiaShop.buyItem(itemId);
        }

        else
        {
            base.buyItem(itemId);
        }
    }


} // class
