// Stand-in for UnityEngine.GUI (Unity's immediate-mode GUI, Unity engine): nothing is drawn.
// GUI.Button answers true once for the Nth button whose text the start pressed (Press), and
// GUI.HorizontalScrollbar returns the value the start set for the Nth scrollbar (Scroll); labels and
// buttons drawn in the last OnGUI pass (the repaint after a press) are recorded so that the start
// can show them, each on one line (a line break shows as a space, and a press matches the text so
// shown). Text fields take the keys the start presses, as Unity's keyboard focus does: Tab
// moves the focus to the next text field, letters, digits and Backspace edit the focused one.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        private static string _pressed, _pressing;
        // Buttons of the pressed text still to pass over; the scrollbar set (1-based, 0: none) and
        // the scrollbars drawn so far in the pass.
        private static int _pressedNth, skip, _scrolled, scrolling, scrollbars;
        private static float _scrollValue;
        private static readonly List<string> drawing = new List<string>();
        // Keyboard focus: the index of a text field in the pass (-1: none). The frame's keys are
        // typed in its first pass only.
        private static int fields, lastFields, focus = -1;
        private static bool typing;

        /// <summary>Not Unity API: the texts drawn in the last OnGUI pass.</summary>
        public static IList<string> Drawn { get; private set; } = new List<string>();

        /// <summary>Not Unity API: the Nth button with this text is pressed in the next OnGUI pass.</summary>
        public static void Press(string text, int nth) { _pressed = text; _pressedNth = nth; }

        /// <summary>Not Unity API: the Nth scrollbar returns this value in the next OnGUI pass.</summary>
        public static void Scroll(int nth, float value) { _scrolled = nth; _scrollValue = value; }

        /// <summary>Starts the frame's OnGUI passes; true when a button is pressed in this frame.</summary>
        internal static bool BeginFrame()
        {
            _pressing = _pressed;
            _pressed = null;
            skip = _pressedNth - 1;
            scrolling = _scrolled;
            _scrolled = scrollbars = 0;
            drawing.Clear();
            if (Input.GetKeyDown(KeyCode.Tab)) focus = lastFields > 0 ? (focus + 1) % lastFields : -1;
            fields = 0;
            typing = true;
            return _pressing != null;
        }

        /// <summary>The repaint pass that follows the click's event pass, as in Unity: what it draws is
        /// what the press led to.</summary>
        internal static void Repaint() { _pressing = null; scrolling = 0; drawing.Clear(); fields = 0; typing = false; }

        internal static void EndFrame() { _pressing = null; Drawn = drawing.ToArray(); lastFields = fields; }

        internal static void Reset() { _pressed = _pressing = null; _scrolled = 0; drawing.Clear(); Drawn = new List<string>(); fields = lastFields = 0; focus = -1; }

        public static bool Button(Rect position, string text)
        {
            drawing.Add("[" + OneLine(text) + "]");
            return Hit(text);
        }

        /// <summary>True for the pressed button (or toggle): the Nth one with the pressed text.</summary>
        private static bool Hit(string text)
        {
            if (_pressing == null || OneLine(_pressing) != OneLine(text) || skip-- > 0) return false;
            _pressing = null;
            return true;
        }

        public static void Label(Rect position, string text) { drawing.Add(OneLine(text)); }

        public static void Box(Rect position, string text) { drawing.Add(OneLine(text)); }

        private static string OneLine(string text)
        {
            return string.Join(" ", (text ?? string.Empty).Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries));
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            if (Hit(text)) value = !value;
            drawing.Add("[" + OneLine(text) + "] " + (value ? "on" : "off"));
            return value;
        }

        public static string TextField(Rect position, string text)
        {
            text = Typed(text);
            drawing.Add(text);
            return text;
        }

        public static string PasswordField(Rect position, string password, char maskChar)
        {
            password = Typed(password);
            drawing.Add(new string(maskChar, password.Length));
            return password;
        }

        /// <summary>The field's text after the keys of this frame, when it has the focus.</summary>
        private static string Typed(string text)
        {
            if (fields++ != focus || !typing) return text;
            for (var key = KeyCode.Space; key <= KeyCode.Z; key++)
                if (Input.GetKeyDown(key)) text += (char)key;
            if (Input.GetKeyDown(KeyCode.Backspace) && text.Length > 0) text = text.Substring(0, text.Length - 1);
            return text;
        }

        /// <summary>The value set for this scrollbar, kept within the thumb's range as Unity does.</summary>
        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue)
        {
            return ++scrollbars == scrolling ? Mathf.Clamp(_scrollValue, leftValue, rightValue - size) : value;
        }
    }
}
