/*
 * Sends the method named by eventName to eventTarget when this object is enabled or clicked, with
 * each case gated by its own flag. A target without that method is ignored.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour
{
    public GameObject eventTarget;
    public bool triggerOnEnabled = false;
    public bool triggerOnClicked = false;

    public string eventName = "Lock";

    void OnClick()
    {
        if (triggerOnClicked && null != eventTarget)
        {
            eventTarget.SendMessage(eventName, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnEnable()
    {
        if (triggerOnEnabled && null != eventTarget)
        {
            eventTarget.SendMessage(eventName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
