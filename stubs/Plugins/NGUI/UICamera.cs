// Stand-in for NGUI's UICamera (NGUI UI library): the UI's input. It delivers the start's clicks,
// presses, drags and keys the way NGUI does, through SendMessage, and keeps the selected object
// (OnSelect(false) to the old one, OnSelect(true) to the new one). No raycasts: the start names the
// object.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    /// <summary>The camera of the UICamera that last handled input.</summary>
    public static Camera currentCamera;

    /// <summary>The screen position of the last touch; the start's clicks carry none.</summary>
    public static Vector2 lastTouchPosition;

    private static GameObject mSel;

    public static GameObject selectedObject
    {
        get { return mSel; }
        set
        {
            if (mSel == value) return;
            if (mSel != null) mSel.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            mSel = value;
            if (mSel != null) mSel.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>True while the selected object is a text input.</summary>
    public static bool inputHasFocus
    {
        get { return mSel != null && mSel.GetComponent<UIInput>() != null; }
    }

    void OnEnable()
    {
        currentCamera = camera;
    }

    void Update()
    {
        currentCamera = camera;
    }

    /// <summary>Not NGUI API (the start's click): a click on the object: OnPress(true), the object
    /// becomes the selected one, OnPress(false), OnClick. NGUI's raycast finds only enabled
    /// colliders, so an object whose collider is switched off hears nothing.</summary>
    public static void Click(GameObject go)
    {
        if (!Press(go, true)) return;
        Press(go, false);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Not NGUI API (the start's hold and release): OnPress alone; a press selects the
    /// object. False when its collider is switched off.</summary>
    public static bool Press(GameObject go, bool pressed)
    {
        Collider col = go.GetComponent<Collider>();
        if (col != null && !col.enabled) return false;
        go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
        if (pressed) selectedObject = go;
        return true;
    }

    /// <summary>Not NGUI API (the start's drag): a press, then OnDrag with the move in pixels.</summary>
    public static void Drag(GameObject go, Vector2 delta)
    {
        if (Press(go, true)) go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Not NGUI API (the start's key): the key for the selected object's OnKey.</summary>
    public static void Key(KeyCode key)
    {
        if (mSel != null) mSel.SendMessage("OnKey", key, SendMessageOptions.DontRequireReceiver);
    }
}
