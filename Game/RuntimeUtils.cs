using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers of the menus: time and name formatting, scrolling a panel to an item and
/// playing the tweens of a window.
/// </summary>
public static class RuntimeUtils
{
    /// <summary>
    /// Minutes:seconds:hundredths, e.g. 83.5 s gives "01:23:50"; zero (no time yet) shows dashes.
    /// </summary>
    public static string FormatTime(float timeInSeconds)
    {
        if (timeInSeconds == 0)
        {
            return "--:--:--";
        }
        var time = TimeSpan.FromSeconds(timeInSeconds);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", time.Minutes, time.Seconds, time.Milliseconds / 10);
    }

    /// <summary>
    /// A user name without surrounding spaces, in one Unicode form; null stays null.
    /// </summary>
    public static string Normalize(string name)
    {
        return name == null ? null : name.Trim().Normalize(NormalizationForm.FormC);
    }

    /// <summary>
    /// Springs the grid's scroll panel (its parent) vertically so the item lands at the panel's
    /// origin.
    /// </summary>
    public static void ScrollToObject(this GameObject grid, GameObject item)
    {
        Transform panel = grid.transform.parent;
        Vector3 itemPosition = panel.InverseTransformPoint(item.transform.position);
        SpringPanel.Begin(panel.gameObject, new Vector3(panel.localPosition.x, -itemPosition.y, panel.localPosition.z), 13f);
    }

    /// <summary>
    /// Springs the grid's scroll panel (its parent) horizontally so the item lands at the panel's
    /// origin.
    /// </summary>
    public static void ScrollToObjectHorizontal(GameObject grid, GameObject item)
    {
        Transform panel = grid.transform.parent;
        Vector3 itemPosition = panel.InverseTransformPoint(item.transform.position);
        SpringPanel.Begin(panel.gameObject, new Vector3(-itemPosition.x, panel.localPosition.y, panel.localPosition.z), 13f);
    }

    /// <summary>
    /// Plays every tween of that group in the object and its children, forward (showing) or
    /// backward (hiding).
    /// </summary>
    public static void TweenHierarchy(GameObject root, bool forward, int tweenGroup)
    {
        foreach (UITweener tween in root.GetComponentsInChildren<UITweener>())
        {
            if (tween.tweenGroup == tweenGroup)
                tween.Play(forward);
        }
    }
}
