/*
 * Once a quick-shop purchase is confirmed, charges the player and adds nitros to the ship's
 * movement mode. If the player cannot pay, it raises an insufficient-funds event instead.
 */
using UnityEngine;

[System.Serializable]
public class NitroItem : QuickShopItem {

	public int nitrosPerPurchase = 2;

	public NitroItem() : base() { }

	public override void buyEvent(string id, bool success) {
		base.buyEvent(id, success);

		if (this.id == id && success) {
            PlayerProfile dummyPlayer = GameManager.Instance.dummy.player;

			// Both currencies must cover the price before either is deducted, so a failed check
			// never leaves a half-charged player.
			if (dummyPlayer.BigPoints >= this.HardPrice && dummyPlayer.SmallPoints >= this.SoftPrice) {
				dummyPlayer.BigPoints -= this.HardPrice;
				dummyPlayer.SmallPoints -= this.SoftPrice;
				((QuickShopModel)shopManager).PlayerShip.ShipMovement.mode.Nitros += nitrosPerPurchase;
			} else {
				dummyPlayer.OnInsufficientFounds(new InsuficientFoundsEventArgs(this.SoftPrice - dummyPlayer.SmallPoints, this.HardPrice - dummyPlayer.BigPoints));
			}
		}
	}
}
