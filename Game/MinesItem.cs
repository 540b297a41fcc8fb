/*
 * Once a quick-shop purchase is confirmed, charges the player's currencies and adds mines to the
 * player ship's weapon. If the player cannot pay, it raises an insufficient-funds event instead.
 */
using UnityEngine;

[System.Serializable]
public class MinesItem : QuickShopItem {

	public int minesPerPurchase = 10;

	public MinesItem() : base() { }

	public override void buyEvent(string id, bool success) {
		base.buyEvent(id, success);

		// Only events for this item's own id that succeeded are acted on, since every item
		// receives every buy event.
		if (this.id == id && success) {
            PlayerProfile dummyPlayer = GameManager.Instance.dummy.player;

			if (dummyPlayer.BigPoints >= this.HardPrice && dummyPlayer.SmallPoints >= this.SoftPrice) {
				dummyPlayer.BigPoints -= this.HardPrice;
				dummyPlayer.SmallPoints -= this.SoftPrice;
				((QuickShopModel)shopManager).PlayerShip.ShipFight.mines.Ammo += minesPerPurchase;
			} else {
				// Shortfalls are price minus balance. SoftPrice 100 against 40 coins and HardPrice
				// 5 against 2 diamonds reports 60 and 3.
				dummyPlayer.OnInsufficientFounds(new InsuficientFoundsEventArgs(this.SoftPrice - dummyPlayer.SmallPoints, this.HardPrice - dummyPlayer.BigPoints));
			}
		}
	}
}
