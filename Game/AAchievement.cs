/*
 * Base for achievements whose progress is saved in preferences: each subclass reads its saved
 * state in Load, and when progress rises its setter saves the value, calls SendUpdate to hand
 * itself to the game's AchievementManager, then calls UnlockAchivement once the goal is met.
 * Subclasses give an id for each service, a 0..1 progress from GetPercentage, and the raw stored
 * integer through GetValue and SetValue.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class AAchievement
{
    public virtual float MinPercentReport
    {
        get { return 0.0001f; }
    }
    
    public abstract void Load();
    public virtual void CompareStateWithGameCenter() {}
    protected virtual void SendUpdate()
    {
        GameManager.Instance.AchievementManager.UpdateAchievement(this);
    }
    public abstract string GetGameCenterId();
    public abstract string GetGooglePlayId();
    public abstract string GetSteamId();

    /// <summary>
    /// The Game Center id with "s" appended; for example "BeatDuke" gives "BeatDukes".
    /// </summary>
    public string GetGameCenterF2SId()
    {
        return GetGameCenterId() + "s";
    }

    public abstract float GetPercentage();

    protected virtual int GetValue()
    {
        return 0;
    }

    protected virtual void SetValue(int val) { }

    protected void UnlockAchivement(string name)
    {
        // The Google Play unlock is sent only in builds whose deploy tag GooglePlay validates;
        // other builds skip this call.
        if (DeployManager.ValidateTag("GooglePlay"))
        {
            PlayGameServices.unlockAchievement(GetGooglePlayId(), true);
        }
        // The splash popup tells of the unlock once: counting achievements report it again on
        // every later rise.
        AchivementSplashPopup popup = (AchivementSplashPopup)UnityEngine.Object.FindObjectOfType(typeof(AchivementSplashPopup));
        // The flag key is built from the name, so "AddictedToSpeed" uses
        // "AddictedToSpeed.SplashShown". With no popup in the scene the flag stays unset, so the
        // splash can still appear on a later unlock.
        if (popup != null && !PreferencesWrapper.loadBoolPropery(name + ".SplashShown", false))
        {
            PreferencesWrapper.savePropery(name + ".SplashShown", true);
            popup.ShowAchivement(name);
        }
    }

    public void GetStats()
    {
    }

    public void SetStats()
    {
    }
}
