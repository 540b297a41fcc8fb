/*
 * Tutorial action that pauses the race and shows a failure popup with its OK button preselected.
 * Confirming calls pause again, restarts the current tutorial task and clears the UI selection.
 */
using System;

[Serializable]
public class RestartCurrentTutorialTask : TutorialAction
{
    public RestartCurrentTutorialTask()
    {
    }

    public override void Execute()
    {
        UICamera.selectedObject = GameManager.Instance.CurrentModel.RaceRules.Player.Hud.InfoPopup.OkButton.gameObject;
        GameManager.Instance.CurrentModel.RaceRules.pause();
        GameManager.Instance.CurrentModel.RaceRules.Player.Hud.InfoPopup.ShowPopup(delegate
        {
            GameManager.Instance.CurrentModel.RaceRules.pause();
            GameManager.Instance.TutorialManager.RestartCurrentTask();
            UICamera.selectedObject = null;
        }, "Task failed, try again", "OK");
    }
}
