// Stand-in for UnityEngine.GUI (Unity's immediate-mode GUI, Unity engine): nothing is drawn.
// GUI.Button answers true once for the button whose text the start pressed (Press); labels and
// buttons drawn in the last OnGUI pass are recorded so that the start can show them.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        private static string _pressed, _pressing;
        private static readonly List<string> drawing = new List<string>();

        /// <summary>Not Unity API: the texts drawn in the last OnGUI pass.</summary>
        public static IList<string> Drawn { get; private set; } = new List<string>();

        /// <summary>Not Unity API: the button with this text is pressed in the next OnGUI pass.</summary>
        public static void Press(string text) { _pressed = text; }

        internal static void BeginFrame() { _pressing = _pressed; _pressed = null; drawing.Clear(); }

        internal static void EndFrame() { _pressing = null; Drawn = drawing.ToArray(); }

        internal static void Reset() { _pressed = _pressing = null; drawing.Clear(); Drawn = new List<string>(); }

        public static Color color { get; set; } = Color.white;

        public static int depth { get; set; }

        public static bool enabled { get; set; } = true;

        public static bool Button(Rect position, string text)
        {
            drawing.Add("[" + text + "]");
            if (_pressing == null || _pressing != text) return false;
            _pressing = null;
            return true;
        }

        public static void Label(Rect position, string text) { drawing.Add(text); }

        public static void Box(Rect position, string text) { drawing.Add(text); }

        public static bool Toggle(Rect position, bool value, string text)
        {
            return Button(position, text) ? !value : value;
        }

        public static string TextField(Rect position, string text) { drawing.Add(text); return text; }

        public static string PasswordField(Rect position, string password, char maskChar) { return password; }

        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue)
        {
            return value;
        }
    }
}
