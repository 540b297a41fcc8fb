/*
 * Singleton created on first access. It asks an Android Java class for the shop type and turns
 * that name into a micropayment entry index. Reflection then builds the menu and quick shop from
 * the type names in that entry. Afterwards it picks a deploy setting from the current plugin's
 * additional data and clears the saved language-selection flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AllChinaWrapper{

    private MenuShop _menuShop;
    private QuickShopModel _quickShopModel;

    private string _shopType;

    //Dictionary with the common names as keys and the shop type as code
    private Dictionary<string, int> shopIndexMap;

    /// <summary>
    /// Keys are matched case-sensitively against the string the Java class returns.
    /// </summary>
    private AllChinaWrapper()
    {
        shopIndexMap = new Dictionary<string, int>();
        shopIndexMap.Add("none", 9);
        shopIndexMap.Add("mmbilling", 4);
        shopIndexMap.Add("telcom", 5);
        shopIndexMap.Add("unicom", 3);
    }
    
    private static AllChinaWrapper _Instance = null;
    public static AllChinaWrapper Instance
    {
        get
        {
            if (_Instance == null)
            {
                InstantiateWrapper();
            }

            return _Instance;
        }
    }

    public MenuShop menuShop
    {
        get
        {
            return _menuShop;
        }
    }

    public QuickShopModel quickShop
    {
        get
        {
            return _quickShopModel;
        }
    }

    
    private static void InstantiateWrapper()
    {
      _Instance = new AllChinaWrapper();
      _Instance.setShopType();
    }

    private void setShopType()
    {
        _shopType = "none";
        AndroidJavaClass wrapper = new AndroidJavaClass("com.talvarex.f2.AllChinaLauncherActivity");
        Debug.Log(String.Format("Called {0} AndroidJavaClass", "com.talvarex.f2.AllChinaLauncherActivity"));
        _shopType = wrapper.GetStatic<string>("shopType");
        Debug.Log(String.Format("Got {0} shop type from sim card", _shopType));

        // When the name is not in the map, TryGetValue sets i to 0, so after the error log entry 0
        // is used; "unicom", for example, gives entry 3.
        int i = 0;
        //get the index based on the common name
        if (!shopIndexMap.TryGetValue(_shopType, out i))
        {
           Debug.LogError("Gotten shop type is not valid!");
        }

        //It's safer to get the name instead of the index.
        string shopName = GameManager.Instance.MicropaymentsManager.Micropayments[i].MenuShopWrapperName;
        // A type name that does not resolve makes Type.GetType return null and CreateInstance
        // throw.
        _menuShop = (MenuShop) Activator.CreateInstance(Type.GetType(shopName));

        string quickShopName = GameManager.Instance.MicropaymentsManager.Micropayments[i].QuickShopWrapperName;
        _quickShopModel = (QuickShopModel) Activator.CreateInstance(Type.GetType(quickShopName));
        setDeployType();
    }

    private void setDeployType()
    {
        string deployName = null;  
        MicropaymentPluginInfo plugin = GameManager.Instance.MicropaymentsManager.CurrentPlugin;
        // Stops at the first key equal to the shop type, compared ordinally and with case.
        foreach (MicropaymentPluginInfo.AdditionalDataPair pair in plugin.AdditionalData)
        {
            if (_shopType.Equals(pair.Key))
            {
                deployName = pair.Value;
                break;
            }
        }
        // Digits such as "3" become the deploy index directly, while other text is resolved by
        // name. If nothing matched, the current deploy index is kept.
        if (deployName != null)
        {
            int deployIndex = -1;
            if (Int32.TryParse(deployName, out deployIndex))
            {
                DeployManager.Settings.CurrentDeployIndex = deployIndex;
            }
            else
            {
                DeployManager.Settings.CurrentDeployIndex = DeployManager.Settings.SetCurrentDeployName(deployName);
            }
        }
        //flag for language selection
        PreferencesWrapper.savePropery("WasLanguageSelected", false);
    }
}
