using System;

/// <summary>
/// The store plug-ins of the build and every item that the shops sell. Init creates the menu and
/// quick shop wrappers that the current plug-in names and initialises them once.
/// </summary>
[Serializable]
public class MicropaymentsManager
{
    public MicropaymentPluginInfo[] Micropayments;
    public int CurrentPluginIndex;

    public MoneyItem[] moneys;
    public ExchangeableMoneyItem[] exchangeablePacks;
    public UnlockLevelsItem[] unlocks;
    public UnlockGameItem unlockGame;
    public RemoveAdsItem removeAds;

    public RocketsItem rockets;
    public GunAmmoItem gun;
    public MinesItem mines;
    public NitroItem nitros;
    public ShieldItem shields;
    public QuickRespawnItem respawns;

    public MicropaymentPluginInfo CurrentPlugin
    {
        get
        {
            return Micropayments[CurrentPluginIndex];
        }
    }

    /// <summary>
    /// The menu shop that Init created (the same object as GameManager.Instance.shop).
    /// </summary>
    public MenuShop MenuShop { get; private set; }

    /// <summary>
    /// The wrapper class names must resolve through Type.GetType. The menu shop is set before the
    /// quick shop initialises, since quick shops may reach it through MenuShop.
    /// </summary>
    public void Init()
    {
        MenuShop = (MenuShop)Activator.CreateInstance(Type.GetType(CurrentPlugin.MenuShopWrapperName));
        QuickShopModel quickShop = (QuickShopModel)Activator.CreateInstance(Type.GetType(CurrentPlugin.QuickShopWrapperName));
        GameManager.Instance.shop = MenuShop;
        GameManager.Instance.quickShop = quickShop;

        MenuShop.init();
        quickShop.init();
    }
}
