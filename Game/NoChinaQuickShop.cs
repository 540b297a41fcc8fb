/*
 * Quick shop that initialises normally but drops every purchase request without any effect.
 */
using UnityEngine;

[System.Serializable]
public class NoChinaQuickShop : QuickShopModel {

    public NoChinaQuickShop() : base() { }

    public override void init() {
        base.init();
    }

    public override void buyItem(string itemId) {
    }

} // class
