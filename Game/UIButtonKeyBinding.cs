/*
 * Lets a joystick button act as a press and click on this UI object. Awake picks the platform's
 * button into keyCode, and also keyCode2 on macOS. Update, unless keyboard control is active,
 * watches either key while the object is active, unblocked, collider-enabled and
 * UICamera.inputHasFocus is false. It turns the key's press and release into OnPress and OnClick
 * messages and plays every attached UIButtonTween.
 */
using UnityEngine;

[AddComponentMenu("Game/UI/Button Key Binding")]
public class UIButtonKeyBinding : MonoBehaviour
{

    [HideInInspector]
    public KeyCode keyCode;
    public KeyCode keyCode2;
    /// <summary>
    /// While true, Update ignores both keys until Unblock is called.
    /// </summary>
    private bool blocked;
    public KeyCode PcController = KeyCode.JoystickButton1;
    public KeyCode IPhoneController = KeyCode.JoystickButton13;
    public KeyCode MacController = KeyCode.JoystickButton17;
    public KeyCode MacControllerPS3 = KeyCode.JoystickButton13;

    public void Block()
    {
        blocked = true;
    }

    public void Unblock()
    {
        blocked = false;
    }

    private void Awake()
    {
        // Platforms not listed keep the Inspector values of keyCode and keyCode2.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            keyCode = IPhoneController;
        }
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
            keyCode = MacController;
            keyCode2 = MacControllerPS3;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.Android)
        {
            keyCode = PcController;
        }
    }
    void Update()
    {

        // Don't do anything if controlled by keyboard
        if (GameManager.Instance.settings.CurrentControlScheme is KeyboardControl)
            return;


        if (gameObject.activeSelf && !blocked && !UICamera.inputHasFocus && collider.enabled)
        {
            // A None primary key disables the binding even if keyCode2 is set.
            if (keyCode == KeyCode.None)
                return;
            if (Dallara_Input.GetKeyDown(keyCode) || Dallara_Input.GetKeyDown(keyCode2))
            {
                SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            }
            // Release sends OnPress false before OnClick, the same order as a pointer release.
            if (Dallara_Input.GetKeyUp(keyCode) || Dallara_Input.GetKeyUp(keyCode2))
            {
                SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                UIButtonTween[] btns = GetComponents<UIButtonTween>();
                foreach (UIButtonTween b in btns)
                    b.Play(true);
            }
        }
    }
}
