/*
 * Tutorial condition that counts as met every time it is checked.
 */
using UnityEngine;
using System;

[Serializable]
public class AutoCondition : TutorialCondition
{
    public AutoCondition()
    {
    }

    public override bool IsConditionFulfill()
    {
        return true;
    }
}
