/*
 * Passes every menu shop call through to the MenuShop that AllChinaWrapper creates; init must run
 * first, since buyItem and RestoreTransactions use the shop it fetches.
 */
using UnityEngine;
using System;


[Serializable]
public class AllChinaMenuShop: MenuShop
{
    private MenuShop _wrappedMenuShop;

    public override void init()
    {
        AllChinaWrapper wrapper = AllChinaWrapper.Instance;
        _wrappedMenuShop = wrapper.menuShop;
        _wrappedMenuShop.init();
    }
    
    public override void buyItem(String itemId)
    {
        _wrappedMenuShop.buyItem(itemId);
    }
    public override void RestoreTransactions()
    {
        _wrappedMenuShop.RestoreTransactions();
    }
}
