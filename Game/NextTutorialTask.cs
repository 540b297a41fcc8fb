/*
 * Tutorial action that advances the tutorial manager to its next task.
 */
using System;

[Serializable]
public class NextTutorialTask : TutorialAction
{
    public NextTutorialTask()
    {
    }

    public override void Execute()
    {
        GameManager.Instance.TutorialManager.NextTask();
    }
}
