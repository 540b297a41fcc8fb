/*
 * Collects every UIButtonKeys on this object and on all of its descendants once at Awake, so that
 * Lock and Unlock can disable or enable them together. Objects added under it later are not
 * included.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIButtonKeysHierarchyController : MonoBehaviour {

    private List<UIButtonKeys> buttonKeys;

	// Use this for initialization
	private void Awake()
	{
	    buttonKeys = new List<UIButtonKeys>();
        FillButtonKeys(transform);
	}

    /// <summary>
    /// Must be called after Awake, because buttonKeys is created there.
    /// </summary>
    public void Lock()
    {
        Debug.Log(string.Format("Locking {0} buttons", buttonKeys.Count));
        for (int i = 0; i < buttonKeys.Count; i++)
        {
            buttonKeys[i].enabled = false;
        }
    }

    public void Unlock()
    {
        Debug.Log(string.Format("Unlocking {0} buttons", buttonKeys.Count));
        for (int i = 0; i < buttonKeys.Count; i++)
        {
            buttonKeys[i].enabled = true;
        }
    }

    /// <summary>
    /// Depth-first: each object comes before its children. GetChild walks inactive children too,
    /// and the parameter hides the component's own transform.
    /// </summary>
    private void FillButtonKeys(Transform transform)
    {
        UIButtonKeys curr = transform.GetComponent<UIButtonKeys>();
        if (null != curr)
        {
            buttonKeys.Add(curr);
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            FillButtonKeys(transform.GetChild(i));
        }
    }
}
