/*
 * Tutorial action with no behaviour of its own, so Execute does nothing.
 */
using System;

[Serializable]
public class UnlockNitoHud : TutorialAction
{
    public UnlockNitoHud()
    {
    }
}
