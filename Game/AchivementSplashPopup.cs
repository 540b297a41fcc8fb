/*
 * Shows a timed achievement banner. A request sets the label, plays the scale tween forward and
 * records the real time. Update plays the tween back once showTime seconds have passed. Requests
 * that arrive while a banner is up wait in a FIFO queue, and each one is shown as soon as the
 * previous banner closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchivementSplashPopup : MonoBehaviour
{
    public UILabel label;
    public TweenScale tween;
  
    private float startTime;
    private bool show = false;

    private Queue<string> queue = new Queue<string>();

    public bool allowToShow = true;
    public string achivementText = "Achivement Unlocked: ";
    public float showTime = 1.0f;

    public void ShowAchivement(string name)
    {
        if (!allowToShow) return;

        if(show)
        {
            queue.Enqueue(name);
            return;
        }

        label.text = achivementText + name;
        startTime = Time.realtimeSinceStartup;
        tween.Play(true);
        show = true;
    }

    void Start()
    {
        tween.Play(false);
    }

    void Update()
    {
        // Real time is used, so the banner still closes when Time.timeScale is zero.
        if(show && Time.realtimeSinceStartup - startTime > showTime)
        {
            tween.Play(false);
            show = false;

            if (queue.Count > 0)
            {
                // This runs after show is cleared, so the queued name is displayed at once instead
                // of being queued again.
                ShowAchivement(queue.Dequeue());
            }
        }
    }
}
