using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs one tutorial's tasks in the tutorial race. A task runs its start actions, shows its
/// description panel until it is closed, then checks its conditions every frame. The first
/// condition fulfilled ends the task and, after its WaitTime, runs its actions; these move on
/// (NextTutorialTask) or start the task again (RestartCurrentTutorialTask). After the last task
/// the tutorial quits to the menu.
/// </summary>
[Serializable]
public class TutorialManager
{
    [Serializable]
    public class TutorialTask
    {
        public TutorialDescriptionPanel DescriptionPanelPrefab;
        public List<TutorialAction> StartActions = new List<TutorialAction>();
        public List<TutorialCondition> Conditions = new List<TutorialCondition>();
    }

    public string TutorialName;

    /// <summary>
    /// The arrow that the conditions put above what the player should go for.
    /// </summary>
    public TutorialArrow tutArrow;

    public List<TutorialTask> Tasks = new List<TutorialTask>();

    [NonSerialized]
    private int _currentTask = -1;
    [NonSerialized]
    private bool _checking;
    [NonSerialized]
    private ExternalCoroutineHandler _runner;
    [NonSerialized]
    private TutorialDescriptionPanel _panel;

    /// <summary>
    /// Starts the first task; the race scene must be built. The tasks stop with the scene.
    /// </summary>
    public void StartTutorial()
    {
        if (_runner != null)
        {
            UnityEngine.Object.Destroy(_runner.gameObject);
        }
        _runner = new GameObject("_TutorialManager").AddComponent<ExternalCoroutineHandler>();
        _runner.OnUpdate += CheckConditions;
        GameManager.Instance.LevelLoadingEvent -= HandleLevelLoading;
        GameManager.Instance.LevelLoadingEvent += HandleLevelLoading;
        _checking = false;
        _panel = null;
        _currentTask = -1;
        NextTask();
    }

    /// <summary>
    /// Leaving the race (the skip button, the pause menu, the end) ends the task on screen, so a
    /// panel's pause does not outlast the scene.
    /// </summary>
    private void HandleLevelLoading(object sender, EventArgs e)
    {
        GameManager.Instance.LevelLoadingEvent -= HandleLevelLoading;
        EndTask();
    }

    public void NextTask()
    {
        EndTask();
        _currentTask++;
        if (_currentTask >= Tasks.Count)
        {
            GameManager.Instance.CurrentModel.quit();
            return;
        }
        BeginTask();
    }

    public void RestartCurrentTask()
    {
        EndTask();
        BeginTask();
    }

    private void BeginTask()
    {
        TutorialTask task = Tasks[_currentTask];
        foreach (TutorialAction action in task.StartActions)
        {
            action.Execute();
        }

        if (task.DescriptionPanelPrefab == null)
        {
            StartConditions();
            return;
        }
        // The race waits while the player reads the task.
        GameManager.Instance.CurrentModel.RaceRules.pause();
        HUD hud = GameManager.Instance.CurrentModel.RaceRules.Player.Hud;
        _panel = NGUITools.AddChild(hud.gameObject, task.DescriptionPanelPrefab.gameObject).GetComponent<TutorialDescriptionPanel>();
        _panel.ClosePanel += HandleClosePanel;
    }

    private void HandleClosePanel(object sender, EventArgs e)
    {
        ClosePanel();
        StartConditions();
    }

    private void ClosePanel()
    {
        if (_panel == null)
        {
            return;
        }
        _panel.ClosePanel -= HandleClosePanel;
        UnityEngine.Object.Destroy(_panel.gameObject);
        _panel = null;
        // Lets the race run again, unless something else (quitting the tutorial) already did.
        if (GameManager.Instance.CurrentModel.RaceRules.IsPaused)
        {
            GameManager.Instance.CurrentModel.RaceRules.pause();
        }
    }

    private void StartConditions()
    {
        foreach (TutorialCondition condition in Tasks[_currentTask].Conditions)
        {
            condition.InitializeCondition();
            condition.ConditionFulfilled += HandleConditionFulfilled;
        }
        _checking = true;
    }

    private void CheckConditions()
    {
        if (!_checking)
        {
            return;
        }
        foreach (TutorialCondition condition in Tasks[_currentTask].Conditions.ToArray())
        {
            condition.CheckCondition();
            // The first condition fulfilled ends the checks of this task.
            if (!_checking)
            {
                break;
            }
        }
    }

    private void HandleConditionFulfilled(object sender, EventArgs e)
    {
        TutorialCondition condition = (TutorialCondition)sender;
        EndTask();
        _runner.CoroutineStart(() => FinishActions(condition));
    }

    private IEnumerator FinishActions(TutorialCondition condition)
    {
        if (condition.WaitTime > 0)
        {
            yield return new WaitForSeconds(condition.WaitTime);
        }
        condition.CallFinishActions();
    }

    private void EndTask()
    {
        ClosePanel();
        if (!_checking)
        {
            return;
        }
        _checking = false;
        foreach (TutorialCondition condition in Tasks[_currentTask].Conditions)
        {
            condition.ConditionFulfilled -= HandleConditionFulfilled;
            condition.FinalizeCondition();
        }
    }
}
