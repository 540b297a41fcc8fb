using System;
using System.Linq;

using UnityEngine;

/// <summary>
/// One-step upgrade: a single purchase both enables it and marks it bought.
/// </summary>
[System.Serializable]
public class SimpleUpgrade : AShipUpgrade
{
    public Price price;

	public PricePerGameType[] PricePerGameType;
	
    public int upgradeValue;

    public SimpleUpgrade()
    {
    }

    public override void setDataSaver(IDataSaver saver)
    {
        dataSaver = saver;
        IsBought = dataSaver.loadBoolPropery(HashCode);
        IsEnable = dataSaver.loadBoolPropery(HashCode + "isEnable");
    }

    /// <summary>
    /// There is no already-bought check here, so calling again charges again.
    /// </summary>
    public override bool buy()
    {
        PlayerProfile player = GameManager.Instance.dummy.player;

		// this linq method get first pair for current game type or default pair
		var pricePerGameType = PricePerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType)
			? PricePerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) : null;
			
		// if first price of pair for current game type is null or it is default price
		var priceForSimpleUpgrade = pricePerGameType == null ? price : pricePerGameType.Price;

        if (player.BigPoints >= priceForSimpleUpgrade.hardPrice && player.SmallPoints >= priceForSimpleUpgrade.softPrice)
        {
            player.BigPoints -= priceForSimpleUpgrade.hardPrice;
            player.SmallPoints -= priceForSimpleUpgrade.softPrice;
            IsEnable = true;
            IsBought = true;
            return true;
        }
		
        player.OnInsufficientFounds(new InsuficientFoundsEventArgs(priceForSimpleUpgrade.softPrice-player.SmallPoints, priceForSimpleUpgrade.hardPrice - player.BigPoints));
        return false;
    }

    /// <summary>
    /// A matching PricePerGameType entry for the deploy type wins over price.
    /// </summary>
    public override int getSoftPrice()
    {
		// this linq method get first pair for current game type or default pair
		var pricePerGameType = PricePerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType)
			? PricePerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) : null;
			
		// if first price of pair for current game type is null or it is default price
		var priceForSimpleUpgrade = pricePerGameType == null ? price : pricePerGameType.Price;
		
		return priceForSimpleUpgrade.softPrice;
    }

    public override int getHardPrice()
    {
		// this linq method get first pair for current game type or default pair
		var pricePerGameType = PricePerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType)
			? PricePerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) : null;
			
		// if first price of pair for current game type is null or it is default price
		var priceForSimpleUpgrade = pricePerGameType == null ? price : pricePerGameType.Price;
        
		return priceForSimpleUpgrade.hardPrice;
    }

    public override int getUpgradeValue()
    {
        return upgradeValue;
    }

    public override String getUpgradeName()
    {
        return upgradeName;
    }

    public override void buyForFree()
    {
        IsEnable = true;
        IsBought = true;
    }

}
