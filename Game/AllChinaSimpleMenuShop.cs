/*
 * Passes every menu shop call through to the MenuShop that AllChinaSimpleWrapper creates; init
 * must run first, since buyItem and RestoreTransactions use the shop it fetches.
 */
using UnityEngine;
using System;


[Serializable]
public class AllChinaSimpleMenuShop: MenuShop
{
    private MenuShop _wrappedMenuShop;

    public override void init()
    {
        AllChinaSimpleWrapper wrapper = AllChinaSimpleWrapper.Instance;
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
