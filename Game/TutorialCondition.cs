/*
 * Base class for tutorial step conditions. Subclasses set up in InitializeCondition and tear down
 * in FinalizeCondition, and report through IsConditionFulfill, which here always returns true.
 * CheckCondition polls that method and raises ConditionFulfilled when it holds. CallFinishActions
 * runs the attached actions in list order.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class TutorialCondition
{
    /// <summary>
    /// The event's backing field is not serialized, so subscribers are never saved with the
    /// condition.
    /// </summary>
    [field: NonSerialized]
    public event EventHandler ConditionFulfilled;
    public float WaitTime;

    public List<TutorialAction> OnConditionFulfillActions = new List<TutorialAction>();

    public virtual bool IsConditionFulfill()
    {
        return true;
    }

    public virtual void InitializeCondition()
    {
    }

    public virtual void FinalizeCondition()
    {
    }

    protected virtual void OnConditionFulfilled(EventArgs e)
    {
        // Copying to a local first means a subscriber removed between the null check and the call
        // cannot cause a null invocation.
        var handler = ConditionFulfilled;
        if(handler != null)
            handler(this, e);
    }

    /// <summary>
    /// Each call that finds the condition met raises the event again.
    /// </summary>
    public void CheckCondition()
    {
        if(IsConditionFulfill())
        {
            OnConditionFulfilled(EventArgs.Empty);
        }
    }

    public void CallFinishActions()
    {
        // Actions run in list order; an exception from one stops the rest.
        foreach(var action in OnConditionFulfillActions)
        {
            action.Execute();
        }
    }
}
