/*
 * Tutorial action with no behaviour of its own, so Execute does nothing.
 */
using UnityEngine;
using System;

[Serializable]
public class UnlockGunHud : TutorialAction 
{
    public UnlockGunHud()
    {
    }
}
