/*
 * Sells rockets: on its own successful buy event it charges both currencies and adds
 * rocketsPerPurchase to the QuickShopModel's PlayerShip rocket ammo.
 */
using System;
using UnityEngine;

[Serializable]
public class RocketsItem : QuickShopItem 
{
    public int rocketsPerPurchase = 5;

    public override void buyEvent(string id, bool success)
    {
        base.buyEvent(id, success);
        if (this.id == id && success)
        {
            PlayerProfile player = GameManager.Instance.dummy.player;
            if (player.BigPoints >= HardPrice && player.SmallPoints >= SoftPrice)
            {
                player.BigPoints -= HardPrice;
                player.SmallPoints -= SoftPrice;
                (shopManager as QuickShopModel).PlayerShip.ShipFight.rockets.Ammo += rocketsPerPurchase;
            }
            else
            {
                // Shortfall is price minus balance: SoftPrice 100 with 60 coins gives 40.
                player.OnInsufficientFounds(new InsuficientFoundsEventArgs(SoftPrice - player.SmallPoints, HardPrice - player.BigPoints));
            }
        }
    }
}
