/*
 * HUD button for one quick-shop item. On Start it finds the item whose ID equals ItemName and
 * fills the hard and soft price labels. Activate pins or releases a forced hover on the button's
 * scale and colour effects.
 */
using System;
using System.Linq;
using UnityEngine;

public class QuickShopButton : HUDButton
{
	public UILabel HardMoneyCostLabel;
	public UILabel SoftMoneyCostLabel;

	UIButtonColorEx[] _buttonColors;
	UIButtonScaleEx[] _buttonScales;

	public string ItemName;
	public UILabel PriceLabel;

	void Start() {
		_buttonColors = GetComponents<UIButtonColorEx>();
		_buttonScales = GetComponents<UIButtonScaleEx>();

		// If no item matches, or the match is not a QuickShopItem, both labels stay as they were.
		if (GameManager.Instance.quickShop.Items.Any(bItem => bItem.getID().Equals(ItemName)))
		{
			var item = GameManager.Instance.quickShop.Items.Find(bItem => bItem.getID().Equals(ItemName));
			if(item is QuickShopItem) {
				this.HardMoneyCostLabel.text = ((QuickShopItem)item).HardPrice.ToString();
				this.SoftMoneyCostLabel.text = ((QuickShopItem)item).SoftPrice.ToString();
			}
		}
	}

	public void Activate(bool active) {
		foreach (var item in _buttonScales)
		{
			item.KeepState = active;
			item.ForceHover(active);
		}

		foreach (var item in _buttonColors)
		{
			item.KeepState = active;
			item.ForceHover(active);
		}
	}
}
