// Stand-in for NGUI's UICamera (NGUI UI library): delivers the start's clicks and keys the way
// NGUI does, through SendMessage.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static GameObject selectedObject;

    /// <summary>Not NGUI API: a click on the object: OnPress(true), OnPress(false), OnClick.</summary>
    public static void Click(GameObject go)
    {
        selectedObject = go;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Not NGUI API: a key for the selected object's OnKey.</summary>
    public static void Key(KeyCode key)
    {
        if (selectedObject != null) selectedObject.SendMessage("OnKey", key, SendMessageOptions.DontRequireReceiver);
    }
}
