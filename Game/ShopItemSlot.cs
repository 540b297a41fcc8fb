/*
 * A shop button carrying an item id, a price label and an isExchange flag for other code to read.
 */
using UnityEngine;

public class ShopItemSlot : HUDButton{
    public string ItemId;
    public UILabel PriceLabel;
    public bool isExchange;
}
