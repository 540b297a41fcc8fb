/*
 * Keeps a purchasable ship upgrade's bought, enabled and key-prefix state twice, once for single
 * player and once for multiplayer, and each property picks its copy by whether multiplayer is
 * active at the moment of access. Subclasses supply pricing and buying. The protected setters
 * persist at once through dataSaver, so a saver must be assigned before any of them runs.
 */
using System;

using UnityEngine;

[System.Serializable]
public abstract class AShipUpgrade : IDataComposite
{
    public delegate void BuyStateChangeHandler(AShipUpgrade upgrade);
    /// <summary>
    /// Raised with the changed upgrade after IsBought actually changes value in the active mode.
    /// </summary>
    public BuyStateChangeHandler OnBuyStateChangeEvent;
    public String upgradeName;
    protected bool isBought;
    protected bool isEnable;
    protected String hashCode;

    // Multiplayer variables
    protected bool isBoughtInMultiplayerMode;
    protected bool isEnableInMultiplayerMode;
    protected String hashCodeInMultiplayerMode;
    // End multiplayer variables

    protected IDataSaver dataSaver;
    public abstract void setDataSaver(IDataSaver saver);
    public abstract bool buy();
    public abstract void buyForFree();
    public abstract int getSoftPrice();
    public abstract int getHardPrice();
    public abstract int getUpgradeValue();
    public abstract String getUpgradeName();

    protected AShipUpgrade()
    {
    }

    public bool IsBought
    {
        get 
        {
            if (GameManager.Instance.multiplayer.IsActive)
            {
                return isBoughtInMultiplayerMode;
            }
            return isBought;
        }
        // Setting the value it already has neither saves nor raises the event, so repeated loads
        // of the same flag stay silent.
        protected set 
        {
            if (GameManager.Instance.multiplayer.IsActive)
            {
                if (value != isBoughtInMultiplayerMode)
                {
                    isBoughtInMultiplayerMode = value;
                    dataSaver.savePropery(HashCode, IsBought);
                    if (OnBuyStateChangeEvent != null)
                    {
                        OnBuyStateChangeEvent(this);
                    }
                }
            }
            else if (value != isBought)
            {
                isBought = value;
                dataSaver.savePropery(HashCode, IsBought);
                if (OnBuyStateChangeEvent != null){
                    OnBuyStateChangeEvent(this);
                }
            }
        }
    }

    public bool IsEnable
    {
        get
        {
            if (GameManager.Instance.multiplayer.IsActive)
            {
                return isEnableInMultiplayerMode;
            }
            return isEnable;
        }    
        protected set 
        { 
            if (GameManager.Instance.multiplayer.IsActive)
            {
                isEnableInMultiplayerMode = value;
            }
            else
            {
                isEnable = value; 
            }
            // Unlike IsBought, this saves on every assignment, even when the value is unchanged.
            dataSaver.savePropery(HashCode+"isEnable", IsEnable); 
        }
    }

    public String HashCode
    {
        get 
        {
            if (GameManager.Instance.multiplayer.IsActive)
            {
                return hashCodeInMultiplayerMode;
            }
            return hashCode; 
        }
        // upgradeName is appended at assignment time, so it must be set first; for example
        // "Falcon" with upgradeName "Armor" stores "FalconArmor", or "FalconArmorForMultiplayer"
        // in multiplayer. A key set in one mode is not visible from the other.
        set 
        {
            if (GameManager.Instance.multiplayer.IsActive)
            {
                hashCodeInMultiplayerMode = value + upgradeName + "ForMultiplayer";
            }
            else
            {
                hashCode = value + upgradeName;
            }
        }
    }
}
