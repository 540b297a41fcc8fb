/*
 * Shield counterpart of RocketsItem: a successful buy of this id charges both currencies and adds
 * shieldsPerPurchase to the ship's shields.
 */
using System;
using UnityEngine;

[Serializable]
public class ShieldItem : QuickShopItem 
{
    public int shieldsPerPurchase = 3;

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
                (shopManager as QuickShopModel).PlayerShip.ShipEnergy.Shields += shieldsPerPurchase;
            }
            else
            {
                // A currency that is covered gives a zero or negative shortfall.
                player.OnInsufficientFounds(new InsuficientFoundsEventArgs(SoftPrice - player.SmallPoints, HardPrice - player.BigPoints));
            }
        }
    }
}
