// Stand-in for UnityEngine.Input (Unity engine): keys as the start sets them, the axes and buttons
// that the game's input settings map to keys, and the tilt (acceleration) the start sets; there are
// no touches. A key pressed with PressKey is down for that frame only, one held with HoldKey until
// it is let go.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> kept = new HashSet<KeyCode>();
        private static readonly Touch[] _touches = new Touch[0];

        /// <summary>Not Unity API: the start presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { down.Add(key); held.Add(key); }

        /// <summary>Not Unity API: the start holds a key down, or lets it go.</summary>
        public static void HoldKey(KeyCode key, bool pressed)
        {
            if (pressed) { PressKey(key); kept.Add(key); }
            else if (kept.Remove(key)) { held.Remove(key); up.Add(key); }
        }

        /// <summary>Not Unity API: called by the engine at the end of each frame.</summary>
        internal static void EndFrame()
        {
            up.Clear();
            foreach (var k in held.Where(k => down.Contains(k) && !kept.Contains(k)).ToList()) { held.Remove(k); up.Add(k); }
            down.Clear();
        }

        internal static void Reset() { down.Clear(); held.Clear(); up.Clear(); kept.Clear(); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        /// <summary>The keys that Unity's default input maps to the axis.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
            if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
            return 0f;
        }

        /// <summary>The keys that the input settings map to the button (Fire1: left Ctrl or the left
        /// mouse button, Fire2: left Alt or the right one, Fire3: left Shift or the middle one, Jump:
        /// Space, Nitro: N, Shield: Q).</summary>
        public static bool GetButton(string buttonName) { return DefaultKeys(buttonName).Any(GetKey); }

        private static KeyCode[] DefaultKeys(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
                case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
                case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2 };
                case "Jump": return new[] { KeyCode.Space };
                case "Nitro": return new[] { KeyCode.N };
                case "Shield": return new[] { KeyCode.Q };
                default: return new KeyCode[0];
            }
        }

        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }

        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }

        public static Touch[] touches { get { return _touches; } }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index) { return _touches[index]; }

        public static Vector3 acceleration { get; set; }

        public static string[] GetJoystickNames() { return new string[0]; }
    }

    public enum TouchPhase
    {
        Began = 0
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None=0,
        Backspace=8,
        Tab=9,
        Return=13,
        Pause=19,
        Escape=27,
        Space=32,
        Comma=44,
        Minus=45,
        Period=46,
        Slash=47,
        Alpha0=48,
        Alpha1=49,
        Alpha2=50,
        Alpha3=51,
        Alpha4=52,
        Alpha5=53,
        Alpha6=54,
        Alpha7=55,
        Alpha8=56,
        Alpha9=57,
        A=97,
        B=98,
        C=99,
        D=100,
        E=101,
        F=102,
        G=103,
        H=104,
        I=105,
        J=106,
        K=107,
        L=108,
        M=109,
        N=110,
        O=111,
        P=112,
        Q=113,
        R=114,
        S=115,
        T=116,
        U=117,
        V=118,
        W=119,
        X=120,
        Y=121,
        Z=122,
        Delete=127,
        UpArrow=273,
        DownArrow=274,
        RightArrow=275,
        LeftArrow=276,
        Insert=277,
        Home=278,
        End=279,
        PageUp=280,
        PageDown=281,
        F1=282,
        F2=283,
        F3=284,
        F4=285,
        F5=286,
        F6=287,
        F7=288,
        F8=289,
        F9=290,
        F10=291,
        F11=292,
        F12=293,
        RightShift=303,
        LeftShift=304,
        RightControl=305,
        LeftControl=306,
        RightAlt=307,
        LeftAlt=308,
        Menu=319,
        Mouse0=323,
        Mouse1=324,
        Mouse2=325,
        Mouse3=326,
        Mouse4=327,
        Mouse5=328,
        Mouse6=329,
        JoystickButton0=330,
        JoystickButton1=331,
        JoystickButton2=332,
        JoystickButton3=333,
        JoystickButton4=334,
        JoystickButton5=335,
        JoystickButton6=336,
        JoystickButton7=337,
        JoystickButton8=338,
        JoystickButton9=339,
        JoystickButton10=340,
        JoystickButton11=341,
        JoystickButton12=342,
        JoystickButton13=343,
        JoystickButton14=344,
        JoystickButton15=345,
        JoystickButton16=346,
        JoystickButton17=347,
        JoystickButton18=348,
        JoystickButton19=349
    }
}
