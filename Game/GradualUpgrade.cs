using System;
using System.Linq;

using UnityEngine;

/// <summary>
/// Upgrade bought level by level. price and upgradeValue are read per level, so their lengths
/// should match.
/// </summary>
[System.Serializable]
public class GradualUpgrade : AShipUpgrade
{
    public Price[] price;
	
	public PriceListPerGameType[] PricePerGameType;

    public int[] upgradeValue;
    protected int upgradeLevel;
    protected int upgradeLevelInMultiplayerMode;

    public GradualUpgrade()
    {
    }

    /// <summary>
    /// Order matters: IsBought is loaded first while the saver is set, then enable and level, each
    /// saved again on set.
    /// </summary>
    public override void setDataSaver(IDataSaver saver)
    {
        dataSaver = saver;
        IsBought = dataSaver.loadBoolPropery(HashCode);
        IsEnable = dataSaver.loadBoolPropery(HashCode + "isEnable");
        UpgradeLevel = dataSaver.loadIntPropery(HashCode + "LEVEL");
    }

    public override bool buy()
    {
		if (IsBought)
        {
            return false;
        }

        PlayerProfile player = GameManager.Instance.dummy.player;

		// this linq method get first pair for current game type or default pair
		var pricePerGameType = PricePerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType)
			? PricePerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) : null;
		
		// if first price of pair for current game type is null or it is default price
		var priceForUpgradeLevel = pricePerGameType == null ? price : pricePerGameType.Price;

        // UpgradeLevel indexes the next level's price, so it must stay below the price list length
        // while not bought.
        if (player.BigPoints >= priceForUpgradeLevel[UpgradeLevel].hardPrice && player.SmallPoints >= priceForUpgradeLevel[UpgradeLevel].softPrice)
        {
            player.BigPoints -= priceForUpgradeLevel[UpgradeLevel].hardPrice;
            player.SmallPoints -= priceForUpgradeLevel[UpgradeLevel].softPrice;
            IsEnable = true;
            UpgradeLevel++;
            // The upgrade counts as bought only once every level in the active price list has been
            // paid. Example: 3 prices means bought after the third purchase.
            if(UpgradeLevel == priceForUpgradeLevel.Length)
            {
                IsBought = true;
            }
            return true;
        }

		player.OnInsufficientFounds(new InsuficientFoundsEventArgs(
			priceForUpgradeLevel[UpgradeLevel].softPrice - player.SmallPoints,
			priceForUpgradeLevel[UpgradeLevel].hardPrice - player.BigPoints));
        return false;
    }

    public override int getSoftPrice()
    {
		// this linq method get first pair for current game type or default pair
		var pricePerGameType = PricePerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType)
			? PricePerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) : null;
			
		// if first price of pair for current game type is null or it is default price
		var priceForUpgradeLevel = pricePerGameType == null ? price : pricePerGameType.Price;

        // Once fully bought, shows the last level's price of the active list.
        if (IsBought)
        {
            return priceForUpgradeLevel[priceForUpgradeLevel.Length-1].softPrice;
        }
		
        return priceForUpgradeLevel[UpgradeLevel].softPrice;
    }

    public override int getHardPrice()
    {
		// this linq method get first pair for current game type or default pair
		var pricePerGameType = PricePerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType)
			? PricePerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) : null;
			
		// if first price of pair for current game type is null or it is default price
		var priceForUpgradeLevel = pricePerGameType == null ? price : pricePerGameType.Price;

        if (IsBought)
        {
			return priceForUpgradeLevel[priceForUpgradeLevel.Length-1].hardPrice;
        }

		return priceForUpgradeLevel[UpgradeLevel].hardPrice;
    }

    public override int getUpgradeValue()
    {
        if (IsBought)
        {
            return upgradeValue[upgradeValue.Length-1];
        }

        // Level 0 means nothing purchased, so the value is 0; level n maps to upgradeValue[n-1].
        if (UpgradeLevel <1)
        {
            return 0;
        }

        return upgradeValue[UpgradeLevel - 1];
    }

    public override String getUpgradeName()
    {

        if (IsBought)
        {
            return String.Format("{0} {1}", upgradeName, UpgradeLevel);
        }

        return String.Format("{0} {1}", upgradeName, UpgradeLevel);
    }

    public int UpgradeLevel
    {
        get 
        {
            if (GameManager.Instance.multiplayer.IsActive)
            {
                return upgradeLevelInMultiplayerMode;
            }
            return upgradeLevel; 
        }    
        protected set 
        {
            if (GameManager.Instance.multiplayer.IsActive)
            {
                upgradeLevelInMultiplayerMode = value;
            }
            else
            {
                upgradeLevel = value; 
            }
            dataSaver.savePropery(HashCode + "LEVEL", value); 
        }
    }

    public override void buyForFree()
    {
        IsEnable = true;
        UpgradeLevel++;
        // Completion is checked against the active price list, as in buy.
        var pricePerGameType = PricePerGameType.FirstOrDefault(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType);
        if (UpgradeLevel == (pricePerGameType == null ? price : pricePerGameType.Price).Length)
        {
            IsBought = true;
        }
    }
}

[Serializable]
public class Price
{
	public int hardPrice;
	public int softPrice;
}

[Serializable]
public class PriceListPerGameType
{
	public GameType PriceForGameType;
	public Price[] Price;
}
