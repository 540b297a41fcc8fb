/*
 * Tutorial action with no behaviour of its own, so executing it does nothing.
 */
using UnityEngine;
using System;

[Serializable]
public class BlockHud : TutorialAction
{
    public BlockHud()
    {
    }
}
