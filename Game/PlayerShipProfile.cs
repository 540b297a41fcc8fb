/*
 * Tracks one ship's unlock state, chosen skin and seven upgrades. Separate single-player and
 * multiplayer unlock flags are selected by whether multiplayer is active. init snapshots the
 * single-player flag, and setDataSaver later uses it when reloading everything from a data saver.
 * On reload the saver rebuilds the upgrade map, keys each upgrade by ship name and reattaches the
 * achievement handler. Buying a ship or an upgrade charges both currencies and updates achievement
 * counters.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;


[System.Serializable]
public class PlayerShipProfile : IDataComposite
{
    public enum MULTIPAYER_DIFF_CATEGORY
    {
        EASY,
        NORMAL,
        HARD,
        EXTREME
    }

    public int shipIndex;
    public bool isUnlocked;
    public bool isMuliplayerUnlocked;
    
	public Price Price;
	/// <summary>
	/// Price is the fallback used when no entry here matches the current deploy game type.
	/// </summary>
	public PricePerGameType[] PricesPerGameType;
    public GradualUpgrade armor = new GradualUpgrade();
    public GradualUpgrade gunDmg = new GradualUpgrade();
    public GradualUpgrade rocketDmg = new GradualUpgrade();
    public GradualUpgrade mineDmg = new GradualUpgrade();
    public SimpleUpgrade softPointsMultiplier = new SimpleUpgrade();
    public SimpleUpgrade skinUpgrade = new SimpleUpgrade();
    public SimpleUpgrade speed = new SimpleUpgrade();

    public float AccelerationParameter = 0.5F;
    public float SteeringParameter = 0.5F;    
    public float SpeedParameter = 0.5F;    
    public float EnergyParameter = 0.5F;    

	
    /// <summary>
    /// Set by init, so the single-player unlock can be restored after a multiplayer saver has
    /// overwritten isUnlocked.
    /// </summary>
    private bool wasSingleplayerUnlocked;

    private int skinIndex;
    /// <summary>
    /// Keyed by upgradeName; two upgrades with the same name make Dictionary.Add throw during
    /// setDataSaver.
    /// </summary>
    protected Dictionary<string, AShipUpgrade> upgrades = new Dictionary<string, AShipUpgrade>();

    private IDataSaver dataSaver;

    public PlayerShipProfile()
    {
    }

    /// <summary>
    /// Picks the first entry whose game type equals the deploy type, else the default Price; with
    /// entries for two types, the one matching the deploy supplies the value.
    /// </summary>
    public int SoftPrice
	{
		get
		{
			// this linq method get first pair for current game type or default pair
			var pricePerGameType = PricesPerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType)
				? PricesPerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) : null;
			
			// if first price of pair for current game type is null or it is default price
			return pricePerGameType == null ? Price.softPrice : pricePerGameType.Price.softPrice;
		}
	}

    public int HardPrice
	{
		get
		{
			var pricePerGameType = PricesPerGameType.Any(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) 
				? PricesPerGameType.First(pr => pr.PriceForGameType == GameManager.Instance.GameDeployType) : null;

			return pricePerGameType == null ? Price.hardPrice : pricePerGameType.Price.hardPrice;
		}
	}

    public void setDataSaver(IDataSaver saver)
    {
        dataSaver = saver;

        // Detaching before the map is cleared keeps repeated setDataSaver calls from stacking
        // handlers on the same upgrade objects.
        foreach (KeyValuePair<string, AShipUpgrade> up in upgrades)
        {
            up.Value.OnBuyStateChangeEvent -= CheckUpgradeAchievement;
        }

        upgrades.Clear();

        // isUnlocked is first reset from the in-memory flag for the saver kind, then only raised
        // from storage when still false, so a stored false never clears a true value.
        if (saver is RemoteDataSaver)
        {
            isUnlocked = isMuliplayerUnlocked;
        }
        else
        {
            isUnlocked = wasSingleplayerUnlocked;
        }

        if (!isUnlocked)
        {
            isUnlocked = dataSaver.loadBoolPropery(getShipProfile().shipName + "IsUnlocked");
        }

        // The multiplayer flag is likewise loaded only while it is false.
        if (!isMuliplayerUnlocked)
        {
            isMuliplayerUnlocked = dataSaver.loadBoolPropery(getShipProfile().shipName + "IsMultiplayerUnlocked");
        }

        skinIndex = dataSaver.loadIntPropery(getShipProfile().shipName + "Skin");

        upgrades.Add(armor.upgradeName, armor);
        upgrades.Add(gunDmg.upgradeName, gunDmg);
        upgrades.Add(rocketDmg.upgradeName, rocketDmg);
        upgrades.Add(mineDmg.upgradeName, mineDmg);
        upgrades.Add(softPointsMultiplier.upgradeName, softPointsMultiplier);
        upgrades.Add(skinUpgrade.upgradeName, skinUpgrade);
        upgrades.Add(speed.upgradeName, speed);

        // HashCode has to be assigned before the upgrade's setDataSaver, because that call loads
        // values under the HashCode keys. The key variant it gets depends on whether multiplayer
        // is active right now.
        foreach (KeyValuePair<string, AShipUpgrade> up in upgrades)
        {
            up.Value.HashCode = getShipProfile().shipName;
            up.Value.setDataSaver(dataSaver);
            up.Value.OnBuyStateChangeEvent += CheckUpgradeAchievement;
        }
    }

    public void init()
    {
        wasSingleplayerUnlocked = isUnlocked;
    }

    /// <summary>
    /// Recounts all upgrades bought in the current mode on any change and overwrites the
    /// achievement total, so un-buying lowers it too.
    /// </summary>
    void CheckUpgradeAchievement(AShipUpgrade up)
    {
        int upgradesOwned = 0;

        foreach (KeyValuePair<string, AShipUpgrade> entry in upgrades)
        {
            if (entry.Value.IsBought)
            {
                upgradesOwned++;
            }
        }

        GameManager.Instance.AchievementManager.PimpedRide.OwnedUpgrades = upgradesOwned;
    }

    public bool IsUnlocked
    {
        get
        {
            bool result = false;

            if(GameManager.Instance.multiplayer.IsActive)
            {
                result = isMuliplayerUnlocked;
            }
            else
            {
                result = isUnlocked;
            }

            return result;
        }

        // Saves under shipName plus "IsMultiplayerUnlocked" or "IsUnlocked", the same keys
        // setDataSaver loads.
        protected set
        {
            if (GameManager.Instance.multiplayer.IsActive)
            {
                isMuliplayerUnlocked = value;
                dataSaver.savePropery(getShipProfile().shipName + "IsMultiplayerUnlocked", value);
            }
            else
            {
                isUnlocked = value;
                dataSaver.savePropery(getShipProfile().shipName + "IsUnlocked", value);
            }
        }
    }


    public Dictionary<string, AShipUpgrade> Upgrades
    {
        get{
            return upgrades;
        }
    }

    /// <summary>
    /// Wraps around the skin count: with 3 skins, index 2 goes to 0. An empty skins array makes the
    /// modulo throw.
    /// </summary>
    public void nextSkin()
    {
        SkinIndex = (SkinIndex + 1) % GameManager.Instance.ships[shipIndex].skins.Length;
    }

    /// <summary>
    /// With 3 skins, index 0 drops to -1, which is saved, and is then set and saved again as 2.
    /// </summary>
    public void prevSkin()
    {
        SkinIndex--;
        if (SkinIndex < 0)
        {
            SkinIndex = GameManager.Instance.ships[shipIndex].skins.Length - 1;
        }
    }

    public Texture Skin
    {
        get{
            return GameManager.Instance.ships[shipIndex].skins[SkinIndex];
        }
    }

    /// <summary>
    /// Returns false without charging if the ship is already unlocked in the current mode.
    /// </summary>
    public bool buy()
    {
        if (IsUnlocked)
        {
            return false;
        }

        PlayerProfile player = GameManager.Instance.dummy.player;
        if (player.BigPoints >= HardPrice && player.SmallPoints >= SoftPrice)
        {
            
            player.BigPoints -= HardPrice;
            player.SmallPoints -= SoftPrice;
            IsUnlocked = true;
			
        	// Only counts towards the ship-owning achievement when the single-player prefab is
        	// assigned.
        	if (getShipProfile().ship != null)
            {
				GameManager.Instance.AchievementManager.Magnate.OwnedShips++;
        	}			
			return true;
        }
        // Reports the shortfall of each currency and can be negative for one that suffices: soft
        // price 100, 40 small points, hard price 5, 10 big points gives 60 and -5.
        player.OnInsufficientFounds(new InsuficientFoundsEventArgs(SoftPrice - player.SmallPoints, HardPrice - player.BigPoints));
        return false;
    }

    public int SkinIndex
    {
        get
        {
            return skinIndex;
        }

        // Saves on every assignment.
        protected set
        {
            skinIndex = value;
            dataSaver.savePropery(getShipProfile().shipName + "Skin", value);
        }
    }

    /// <summary>
    /// shipIndex must be a valid index into GameManager's ship list; every persisted key here
    /// starts with that ship's name.
    /// </summary>
    public ShipProfile getShipProfile()
    {
        return GameManager.Instance.ships[shipIndex];
    }
}
