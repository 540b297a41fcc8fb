/*
 * Sells gun ammo in the race quick shop: a successful buy event for this item's id charges both
 * prices from the player and adds ammoPerPurchase rounds to the race ship's gun.
 */
using System;
using UnityEngine;

[Serializable]
public class GunAmmoItem : QuickShopItem
{
    public int ammoPerPurchase = 100;

    public override void buyEvent(string id, bool success)
    {
        base.buyEvent(id, success);
        if (this.id == id && success)
        {
            PlayerProfile player = GameManager.Instance.dummy.player;
            // Both currencies must cover their price; otherwise nothing is charged and the
            // shortfall is reported.
            if (player.BigPoints >= HardPrice && player.SmallPoints >= SoftPrice)
            {
                player.BigPoints -= HardPrice;
                player.SmallPoints -= SoftPrice;
                (shopManager as QuickShopModel).PlayerShip.ShipFight.gun.Ammo += ammoPerPurchase;
            }
            else
            {
                player.OnInsufficientFounds(new InsuficientFoundsEventArgs(SoftPrice - player.SmallPoints, HardPrice - player.BigPoints));
            }
        }
    }
}
