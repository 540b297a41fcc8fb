/*
 * Tracks two saved lock flags and decides whether a track may be played. While the game is locked,
 * only indexes listed in UnlockedTracksIndexes are open; once it is unlocked, every track is.
 * Setting the game lock to false makes the GA.API.Business.NewEvent call and raises GameUnlocked.
 */
using System;
using UnityEngine;
using System.Linq;

[Serializable]
public class DemoLockManager
{
	public int[] UnlockedTracksIndexes;

    public event EventHandler GameUnlocked;

    public bool isWP8GameLocked = true;

    public bool IsWP8GameLocked
    {
        get {
            return isWP8GameLocked; }
        protected set {
            isWP8GameLocked = value;
            PreferencesWrapper.savePropery("WP8VersionContentLock",value);

        }
    }

    public bool IsTrackLocked(int trackIndex)
	{
		return IsGameLocked && !UnlockedTracksIndexes.Contains(trackIndex);
	}

    public bool isGameLocked = true;
 
    public bool IsGameLocked
    {
            get
            {
                return isGameLocked;
            }
            protected set 
            {
                isGameLocked = value;
                PreferencesWrapper.savePropery("DemoVersionContentLock", value);
                if ( ! value)
                {
                    GA.API.Business.NewEvent("Unlock","CNY",6);
                    OnGameUnlocked(EventArgs.Empty);
                }
            }
        
        }

        protected virtual void OnGameUnlocked(EventArgs e)
        {
            EventHandler handler = GameUnlocked;
            if (handler != null) handler(this, e);
        }

        

        // option unlocking
        public void UnlockGame()
        {
                IsGameLocked = false;

        }


        public void Init()
        {
            // The && keeps a field that starts unlocked unlocked, whatever was saved. Because this
            // goes through the setter, an unlocked result raises GameUnlocked again on every Init.
            IsGameLocked = isGameLocked && PreferencesWrapper.loadBoolPropery("DemoVersionContentLock", isGameLocked);

			IsWP8GameLocked = PreferencesWrapper.loadBoolPropery("WP8VersionContentLock", true);
        }
    
}
