// Stand-in for ChinaIAPController (China Mobile MM billing bridge): nothing is ever paid; an order
// is logged and no answer comes (the game's MMBillingQuickShop listens for none).
using UnityEngine;

public class ChinaIAPController : MonoBehaviour
{
    private static ChinaIAPController instance;

    /// <summary>The bridge's object, made on first use and kept across scenes.</summary>
    public static ChinaIAPController Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("ChinaIAPController");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ChinaIAPController>();
            }
            return instance;
        }
    }

    public void Order(string itemID)
    {
        Debug.Log("ChinaIAPController: order " + itemID + " not paid");
    }
}
