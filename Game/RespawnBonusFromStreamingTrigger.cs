/*
 * Tutorial action that finds a game object by the configured name and asks its streaming trigger
 * to spawn its bonuses again. A missing object or component is ignored.
 */
using System;
using UnityEngine;

[Serializable]
public class RespawnBonusFromStreamingTrigger : TutorialAction
{
    public string streamingTriggerName;

    public RespawnBonusFromStreamingTrigger()
    {
    }

    public override void Execute()
    {
        GameObject triggerObject = GameObject.Find(streamingTriggerName);
        if (triggerObject != null)
        {
            StreamingTrigger trigger = triggerObject.GetComponent<StreamingTrigger>();	
            if (trigger != null)
            {
                trigger.RespawnBonus();
            }			
        }
    }
}
