/*
 * Maps a gamepad plus the on-screen HUD to the IControl queries the ship makes each frame: an
 * action is on when the HUD or one of the listed axes or joystick buttons requests it. init loads
 * the saved sensitivity, and setHud stores the HUD and switches it to pad layout; setHud must run
 * before turning, braking, usingNitro, shield, usingMine, usingGun or usingRockets, since they
 * call the HUD.
 */
using UnityEngine;

public class PadControllerControl : IControl
{

    protected HUD hud;

    protected float sensitivity = 1.0f;

    public void init()
    {
        Sensitivity = PreferencesWrapper.loadFloatPropery("PadControl", 0.75f);
    }


    #region IControl implement

    public float turning()
    {
        // Stick plus HUD turn is clamped to ±1, the D-pad is clamped separately, and each is
        // scaled by sensitivity before adding, so the result spans ±2 × sensitivity; e.g. stick
        // 0.8, HUD 0.5, D-pad −0.3 at sensitivity 0.75 give 0.75 − 0.225 = 0.525.
        float res = Mathf.Max(
            Mathf.Clamp(Input.GetAxis("Horizontal") + hud.turning(), -1f, 1f)*sensitivity +
            Mathf.Clamp(Input.GetAxis("D-Pad Horizontal"), -1f, 1f)*sensitivity);
        return
            res;
    }

    public bool accelerating()
    {
        return Input.GetAxis("Right Vertical") > 0.1f;
    }

    public bool braking()
    {
        if (hud.braking() ||
            Input.GetAxis("Right Vertical") < -0.5f ||
            Input.GetAxis("D-Pad Vertical") < -0.5f
            )
            return true;
        return false;
    }

    public bool usingNitro()
    {
        if (hud.usingNitro() ||
            Input.GetAxis("Vertical") > 0.5f ||
            Input.GetAxis("D-Pad Vertical") > 0.5f
            )
            return true;
        return false;
    }
    #endregion
    #region implemented abstract members of IControl

    private SensitivityHandler onSensitivityEvent;

    #endregion

    #region implemented abstract members of IControl

    public float Sensitivity
    {
        get
        {
            return sensitivity;
        }
        // Every assignment, including the one in init, writes the value back under the PadControl
        // key and notifies subscribers.
        set
        {
            sensitivity = value;
            PreferencesWrapper.savePropery("PadControl", value);
            if (onSensitivityEvent != null)
            {
                onSensitivityEvent.Invoke(value);
            }
        }
    }

    #endregion

    #region implemented abstract members of IControl

    public bool shield()
    {
        if (hud.shield() ||
            Input.GetKeyDown(KeyCode.JoystickButton3) ||
            Input.GetKeyDown(KeyCode.JoystickButton4))
            return true;
        return false;
    }

    #endregion

    #region implemented abstract members of IControl

    public bool quickRespawn()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton0) ||
            Input.GetKeyDown(KeyCode.JoystickButton1) ||
            Input.GetKeyDown(KeyCode.JoystickButton0))
            return true;
        return false;
    }

    #endregion

    #region implemented abstract members of IControl

    public bool usingMine()
    {
        if (hud.usingMine() ||
            Input.GetKeyDown(KeyCode.JoystickButton2) ||
            Input.GetKeyDown(KeyCode.JoystickButton5))
            return true;
        return false;
    }

    #endregion


    public bool usingGun()
    {
        // Holding button 0 fires the gun, and its press is also read by quickRespawn, which
        // Ship.Update checks only while the ship is destroyed.
        if (hud.usingGun() ||
            Input.GetAxis("Right Trigger") > 0.5f ||
            Input.GetKey(KeyCode.JoystickButton0))
            return true;
        return false;
    }


    public bool usingRockets()
    {
        if (hud.usingRockets() ||
            Input.GetKeyDown(KeyCode.JoystickButton1) ||
            Input.GetAxis("Left Trigger") > 0.5f)
            return true;
        return false;
    }

    public void setHud(HUD hud)
    {
        this.hud = hud;
        hud.buttonShow(false);
        hud.ButtonsOnCenter();
        hud.DisableFloatingJoysticks();
    }

    #region implemented abstract members of IControl

    public SensitivityHandler OnSensitivityEvent
    {
        get
        {
            return onSensitivityEvent;
        }
        // Assignment adds the handler to the existing ones instead of replacing them.
        set
        {
            onSensitivityEvent += value;
        }
    }

    #endregion

    public string Name
    {
        get { return "gamepad"; }
    }
}
