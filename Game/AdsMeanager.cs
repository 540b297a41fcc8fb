/*
 * Holds a single static showAds flag, true until something changes it.
 */
using UnityEngine;

public class AdsMeanager : MonoBehaviour
{
  

    public static bool showAds = true;
}
