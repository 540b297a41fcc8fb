/*
 * A second gamepad mapping for IControl, combining HUD input with a different set of axes and
 * joystick buttons. It saves and loads sensitivity under the same PadControl key as
 * PadControllerControl, so the two share one stored value. As there, init loads the sensitivity
 * and setHud must run before any query that calls the HUD.
 */
using UnityEngine;

public class PadControllerControlMac : IControl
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
        // Stick plus HUD turn is clamped to ±1 and scaled by sensitivity, while buttons 8 and 7
        // add +1 and −1 unscaled; e.g. stick 0.4, HUD 0, sensitivity 0.75 and button 8 held give
        // 0.3 + 1 = 1.3.
        float res = Mathf.Max(Mathf.Clamp(Input.GetAxis("Horizontal") + hud.turning(), -1f, 1f)*sensitivity +
                              (Input.GetKey(KeyCode.JoystickButton8)? 1f:0f) - (Input.GetKey(KeyCode.JoystickButton7)?1f:0f));
        return
            res;
    }

    public bool accelerating()
    {
        // Acceleration is on or off: any axis value above 0.1 counts.
        return Input.GetAxis("Right Vertical Dallara") > 0.1f;
    }

    public bool braking()
    {
        if (hud.braking() ||
            Input.GetAxis("Right Vertical Dallara") < -0.5f ||
            Input.GetKey(KeyCode.JoystickButton6))
            return true;
        return false;
    }

    public bool usingNitro()
    {
        // The axis counts while held, but button 5 counts only on the frame it is pressed.
        if (hud.usingNitro() ||
            Input.GetAxis("Vertical") > 0.5f ||
            Input.GetKeyDown(KeyCode.JoystickButton5))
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
            Input.GetKeyDown(KeyCode.JoystickButton13) ||
            Input.GetKeyDown(KeyCode.JoystickButton19))
            return true;
        return false;
    }

    #endregion

    #region implemented abstract members of IControl

    public bool quickRespawn()
    {
        // Buttons 16 and 17 also drive usingGun and usingRockets; Ship.Update reads this method
        // only while the ship is destroyed.
        if (Input.GetKeyDown(KeyCode.JoystickButton16) ||
            Input.GetKeyDown(KeyCode.JoystickButton17))
            return true;
        return false;
    }

    #endregion

    #region implemented abstract members of IControl

    public bool usingMine()
    {
        if (hud.usingMine() ||
            Input.GetKeyDown(KeyCode.JoystickButton18) ||
            Input.GetKeyDown(KeyCode.JoystickButton14))
            return true;
        return false;
    }

    #endregion


    public bool usingGun()
    {
        if (hud.usingGun() ||
            Input.GetAxis("6-AXIS") > 0.5f ||
            Input.GetKey(KeyCode.JoystickButton16))
            return true;
        return false;
    }


    public bool usingRockets()
    {
        if (hud.usingRockets() ||
            Input.GetKeyDown(KeyCode.JoystickButton17) ||
            Input.GetAxis("5-AXIS") > 0.5f)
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
        set
        {
            // Assignment combines the handler with the existing ones rather than replacing them.
            onSensitivityEvent += value;
        }
    }

    #endregion

    public string Name
    {
        get { return "gamepad"; }
    }

}
