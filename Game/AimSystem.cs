/*
 * Tracks destructible objects that enter and leave this object's trigger collider and picks a
 * current target from them. The trigger handlers keep the aimed list in step with the trigger,
 * RemoveFromAim drops an entry on request, and getCurrentAim sorts the list with distanceSort and
 * returns its head. While AimEnabled is false, none of these change the list and getCurrentAim
 * returns null.
 */
using UnityEngine;
using System.Collections.Generic;


public class AimSystem : MonoBehaviour
{

    private bool aimEnabled = true;
    private List<IDestructable> aimed = new List<IDestructable>();


    public bool AimEnabled
    {
        get
        {
            return aimEnabled;
        }
        set
        {
            aimEnabled = value;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (!AimEnabled)
        {
            return;
        }
        MonoBehaviour[] returned = collider.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour ret in returned)
        {
            if (ret != null && ret is IDestructable)
            {
                // The return leaves the whole method, so once a component is already listed, later
                // components on the same collider are not checked.
                foreach (IDestructable destr in aimed)
                {
                    if (destr == (IDestructable)ret)
                        return;
                }
                aimed.Add((IDestructable)ret);
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (!AimEnabled)
        {
            return;
        }
        MonoBehaviour[] objects = collider.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour ret in objects)
        {
            if (ret is IDestructable)
            {
                aimed.Remove((IDestructable)ret);
            }
        }
    }
		
    public IDestructable getCurrentAim()
    {
        if (!AimEnabled)
        {
            return null;
        }
        // Sorting happens in place on every call, so the order follows the latest positions.
        aimed.Sort(distanceSort);
        if (aimed.Count > 0)
        {
            return aimed[0];
        }
        return null;
    }

    /// <summary>
    /// Removes from aim.
    /// </summary>
    /// <param name="destructable"> aimed object </param>
    public void RemoveFromAim(IDestructable destructable)
    {
        if (!AimEnabled)
        {
            return;
        }
        aimed.Remove(destructable);
    }


    /// <summary>
    /// Orders null entries last, aimable ones before non-aimable ones, then by distance from this
    /// object; e.g. two aimable targets 12 and 30 units away sort as 12 then 30.
    /// </summary>
    private int distanceSort(IDestructable x, IDestructable y)
    {
        if (x == null)
            return 1;
        if (y == null)
            return -1;

        if (x.isAimable() && !y.isAimable()) {
            return -1;
        } else if (y.isAimable() && !x.isAimable()) {
            return 1;
        }

        float difX = Vector3.Distance(transform.position, x.getTransform().position);
        float difY = Vector3.Distance(transform.position, y.getTransform().position);

        if (difY > difX)
            return -1;
        else if (difY < difX)
            return 1;
        else
            return 0;
    }
}
