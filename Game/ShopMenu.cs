/*
 * Wires the shop's money-pack slots and the restore-purchases button to GameManager.Instance.shop
 * and quickShop. Start fills price labels from whichever store class the shop is and subscribes a
 * purchase handler per slot. It also picks the first active slot by name as the default NGUI
 * selection, which Refresh reapplies. In World builds, a purchase briefly attaches
 * HandleInsufficientFounds so a shortfall can lead to a diamond exchange or a follow-up money-pack
 * purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShopMenu : MonoBehaviour
{
    public string moenyPackMsg = "additionalMoney";
    public string ExchangeDiamondsMessage = "doYouWantToExchangeDiamonds";
    public ShopItemSlot[] MoneySlots;
    public PopupWindow Popup;
    public HUDButton RestoreTransactionsBtn;
    private GameObject _selectAfterShow;

    void Start()
    {
        // The restore button is shown only on the iPhone player, but its handler is attached on
        // every platform.
        RestoreTransactionsBtn.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
        RestoreTransactionsBtn.OnButtonUp += 
            () =>
            {
                GameManager.Instance.shop.RestoreTransactions();
            };

        List<GameObject> selectableSlots = new List<GameObject>();
        for (int i = 0; i < MoneySlots.Length; i++)
        {
            var slot = MoneySlots[i];
            if (GameManager.Instance.shop is GoogleMenuShop 
                &&  slot.PriceLabel  != null)
            {
                slot.PriceLabel.text = (GameManager.Instance.shop as GoogleMenuShop).GetProductPrice(slot.ItemId);
            }

            if (GameManager.Instance.shop is NokiaXMenuShop
                && slot.PriceLabel != null)
            {
                // This store is asked by the slot's position in MoneySlots, not its ItemId, so
                // reordering the array changes which price each slot shows.
                slot.PriceLabel.text = (GameManager.Instance.shop as NokiaXMenuShop).GetProductPrice(i);
            }

            // slot is declared inside the loop body, so each closure buys its own slot's item.
            slot.OnButtonUp +=
                () =>
                {
                    Debug.Log("Button pressed");
                    if (GameManager.Instance.GameDeployType == GameType.WorldPaid || GameManager.Instance.GameDeployType == GameType.WorldFree)
                    {
                        // The handler is attached only for the length of the buy call, so it
                        // reacts only to shortfalls raised while that call runs.
                        GameManager.Instance.dummy.player.InsufficientFounds +=
                            HandleInsufficientFounds;
                    }
                    if (slot.isExchange)
                    {
                        GameManager.Instance.quickShop.buyItem(slot.ItemId);
                    }
                    else
                    {
                        GameManager.Instance.shop.buyItem(slot.ItemId);
                    }
                    if (GameManager.Instance.GameDeployType == GameType.WorldPaid || GameManager.Instance.GameDeployType == GameType.WorldFree)
                    {
                        GameManager.Instance.dummy.player.InsufficientFounds -=
                            HandleInsufficientFounds;
                    }
                };

            slot.SelectionChanged += HandleSelectionChanged;
            // Only slots active at Start can become the default selection; sorting is by
            // GameObject name, so slots named "01" and "02" give "01".
            if(slot.gameObject.activeInHierarchy)
            {
                selectableSlots.Add(slot.gameObject);
            }
        }

        if(selectableSlots.Count > 0)
        {
            var sorted = selectableSlots.OrderBy(s => s.gameObject.name);
            _selectAfterShow = sorted.ElementAt(0);
        }

        Refresh();
    }

    public void Refresh()
    {
        // _selectAfterShow stays null when no slot was active at Start.
        UICamera.selectedObject = _selectAfterShow;    
    }

    public void HideRemoveAdsBtn()
    {
        if (DeployManager.ValidateTag("iOSfree"))
        {
            MoneySlots[MoneySlots.Length - 1].gameObject.SetActive(false);
        }
    }

    private void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        if (isSelected)
        {
            RuntimeUtils.ScrollToObject(sender.transform.parent.gameObject, sender);
        }
    }

    void HandleInsufficientFounds(object sender, InsuficientFoundsEventArgs e)
    {
        // Only a World-free build with missing soft currency offers the diamond exchange; every
        // other case, including zero missing soft currency, buys the shop's optimal money pack at
        // once.
        if (e.MissingSoftFounds > 0 
            && GameManager.Instance.GameDeployType == GameType.WorldFree)
        {
		    GameManager.Instance.CurrentModel.RaceRules.Player.Hud.WindowPopup.ShowLocalizedPopup(() =>
		    {
		        var itemId = GameManager.Instance.shop.ExchangeDiamondsToCoins(e.MissingSoftFounds, e.MissingHardFounds);
		        // An empty item id from the exchange means no purchase is made.
		        if (itemId.Length > 0)
		        {
		            GameManager.Instance.shop.buyItem(itemId);
		        }
		    }, () => { }, ExchangeDiamondsMessage);
	    }
		else
		{
	        var itemId = GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds, e.MissingHardFounds);
	        GameManager.Instance.shop.buyItem(itemId);
		}
    }
}
