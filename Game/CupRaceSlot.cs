/*
 * Shows one of three slot states: active hides both sprites; unlocked shows the unlocked sprite;
 * locked shows the lock sprite. Active and unlocked enable the collider for presses.
 */
using UnityEngine;

public class CupRaceSlot : MonoBehaviour
{
    public UISprite LockedSprite;
    public UISprite UnlockedSprite;

    public void SetLeagueActive()
    {
        LockedSprite.gameObject.SetActive(false);
        UnlockedSprite.gameObject.SetActive(false);
        GetComponent<Collider>().enabled = true;
    }
    public void SetLeagueUnlocked()
    {
        LockedSprite.gameObject.SetActive(false);
        UnlockedSprite.gameObject.SetActive(true);
        GetComponent<Collider>().enabled = true;
    }

    /// <summary>
    /// Locked slots also disable the collider, so the slot ignores presses until another state is
    /// set.
    /// </summary>
    public void SetLeagueLocked()
    {
            LockedSprite.gameObject.SetActive(true);
            UnlockedSprite.gameObject.SetActive(false);
        GetComponent<Collider>().enabled = false;

    }
}
