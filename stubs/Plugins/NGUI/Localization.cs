// Stand-in for NGUI's Localization (NGUI UI library): the string table of the current language.
// No language file is loaded, so a key comes back as it is, as NGUI does for a key it lacks.
using UnityEngine;

public class Localization : MonoBehaviour
{
    private static Localization mInst;

    /// <summary>The scene's Localization, or a new one on its own object kept across scenes.</summary>
    public static Localization instance
    {
        get
        {
            if (mInst == null)
            {
                mInst = (Localization)FindObjectOfType(typeof(Localization));
                if (mInst == null)
                {
                    GameObject go = new GameObject("_Localization");
                    DontDestroyOnLoad(go);
                    mInst = go.AddComponent<Localization>();
                }
            }
            return mInst;
        }
    }

    public string Get(string key)
    {
        return key;
    }
}
