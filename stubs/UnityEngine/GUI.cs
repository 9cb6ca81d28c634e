// Stand-in for the Unity engine (not Unity itself): immediate-mode GUI. Nothing is drawn; each
// frame's draws and buttons are kept for the host's screen listing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static bool enabled = true;

        // One line per draw or button of the current frame: kind, rect, texture name or text, state.
        internal static readonly List<string> drawn = new List<string>();

        static void Record(string kind, Rect r, string what, bool withState)
        {
            drawn.Add(kind + " " + Engine.Format(r) + " " + (string.IsNullOrEmpty(what) ? "-" : what) + (withState ? (enabled ? " enabled" : " disabled") : string.Empty));
        }

        internal static string Describe(Texture texture)
        {
            if (texture == null) return "null";
            if (texture.name.Length > 0) return texture.name;
            Texture2D t = texture as Texture2D;
            if (t == null) return string.Empty;
            Color c = t.GetPixel(0, 0);
            return "#" + ((int)(c.r * 255)).ToString("x2") + ((int)(c.g * 255)).ToString("x2") + ((int)(c.b * 255)).ToString("x2");
        }

        static string Describe(string text, GUIStyle style)
        {
            return !string.IsNullOrEmpty(text) || style == null ? text : Describe(style.normal.background ?? style.hover.background);
        }

        public static void DrawTexture(Rect position, Texture image) { Record("texture", position, Describe(image), false); }
        public static void Label(Rect position, string text) { Record("label", position, text, false); }

        // Buttons that took the current press: as in Unity, only a button drawn when the press came
        // can be clicked by its release.
        internal static readonly List<Rect> pressed = new List<Rect>();

        // True in the frame the left button is released inside the rect after being pressed inside it.
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Record("button", position, Describe(text, style), true);
            bool inside = enabled && position.Contains(Input.GuiPosition);
            if (inside && Input.GetMouseButtonDown(0)) pressed.Add(position);
            return inside && Input.GetMouseButtonUp(0) && pressed.Contains(position);
        }

        // True every frame the left button is held inside the rect.
        public static bool RepeatButton(Rect position, string text, GUIStyle style)
        {
            Record("repeatbutton", position, Describe(text, style), true);
            return enabled && Input.GetMouseButton(0) && position.Contains(Input.GuiPosition);
        }
    }
}
