/*
 * Passes quick shop calls through to the QuickShopModel that AllChinaWrapper creates; init must
 * run before buyItem, which uses the fetched shop.
 */
using UnityEngine;
using System;

[Serializable]
public class AllChinaQuickShop: QuickShopModel
{
    private QuickShopModel _wrappedQuickShop;

    public override void init()
    {
        AllChinaWrapper wrapper = AllChinaWrapper.Instance;
        _wrappedQuickShop = wrapper.quickShop;
        _wrappedQuickShop.init();
    }
    
    public override void buyItem(String itemId)
    {
        _wrappedQuickShop.buyItem(itemId);
    }

}
