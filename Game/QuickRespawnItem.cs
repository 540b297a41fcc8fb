/*
 * Once a quick-shop purchase is confirmed, charges the player and adds quick respawns to the
 * ship's energy component. If either currency falls short, it raises an insufficient-funds event
 * instead.
 */
using UnityEngine;

[System.Serializable]
public class QuickRespawnItem : QuickShopItem {

	public int quickRespawnsPerPurchase = 1;

	public QuickRespawnItem() : base() { }

	public override void buyEvent(string id, bool success) {
		base.buyEvent(id, success);

		// The base buyEvent runs first for every event, and the rest only applies to a successful
		// purchase of this item.
		if (this.id == id && success) {
			PlayerProfile dummyPlayer = GameManager.Instance.dummy.player;

			if (dummyPlayer.BigPoints >= this.HardPrice && dummyPlayer.SmallPoints >= this.SoftPrice) {
				dummyPlayer.BigPoints -= this.HardPrice;
				dummyPlayer.SmallPoints -= this.SoftPrice;
				((QuickShopModel)shopManager).PlayerShip.ShipEnergy.respawns.QuickRespawns += quickRespawnsPerPurchase;
			} else {
				// The event reports price minus balance for each currency. SoftPrice 50 with 20
				// coins and HardPrice 3 with 1 diamond reports 30 and 2.
				dummyPlayer.OnInsufficientFounds(new InsuficientFoundsEventArgs(this.SoftPrice - dummyPlayer.SmallPoints, this.HardPrice - dummyPlayer.BigPoints));
			}
		}
	}
}
