using System;
using UnityEngine;

[Serializable]
public class RemoveAdsItem : ShopItem
{
    protected override void consumeEvent(string id, bool success)
    {
        if (this.id == id && success)
        {
            // Turning off ads and recording the purchase comes before the menu update, since
            // neither menu may exist.
            AdsMeanager.showAds = false;
            Bought = true;
            if (GameManager.Instance.mainMenu!= null)
            {
                GameManager.Instance.mainMenu.ShopMenu.HideRemoveAdsBtn(); //Force hide of button when not needed
            }
            else if (GameManager.Instance.multiMainMenu != null)
            {
                GameManager.Instance.multiMainMenu.ShopMenu.HideRemoveAdsBtn(); //Force hide of button when not needed
            }
            
        }
    }
}
