// Stand-in for Unity's IMGUI (GUI, GUILayout, Screen): not Unity. Nothing is drawn: each frame's
// controls are kept for the host's screen listing, and a control the host clicked answers true
// in the next OnGUI pass only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        static List<string> drawing = new List<string>();
        static readonly Stack<float> groups = new Stack<float>();
        static string click;

        /// <summary>What the last frame drew, a line a control.</summary>
        public static List<string> Drawn { get; private set; } = new List<string>();

        /// <summary>The host clicks the control whose text contains these words.</summary>
        public static void Click(string text) { click = text; }

        internal static void Reset() { click = null; Drawn = new List<string>(); drawing = new List<string>(); groups.Clear(); }
        internal static void BeginFrame() { drawing = new List<string>(); groups.Clear(); }
        internal static void EndFrame() { Drawn = drawing; click = null; }

        internal static bool Control(string kind, string text)
        {
            drawing.Add(kind + ": " + text);
            if (click == null || text == null || !text.Contains(click)) return false;
            click = null;
            return true;
        }

        public static void Label(Rect position, string text) { Control("Label", text); }
        public static bool Button(Rect position, string text) { return Control("Button", text); }
        public static void DrawTexture(Rect position, Texture image)
        {
            float width = position.width;
            foreach (float g in groups) width = System.Math.Min(width, g);
            drawing.Add("Texture: " + (image == null ? "none" : image.name) + " " + width.ToString("0") + "x" + position.height.ToString("0"));
        }
        public static void BeginGroup(Rect position) { groups.Push(position.width); }
        public static void EndGroup() { if (groups.Count > 0) groups.Pop(); }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void Space(float pixels) { }
        public static void Label(string text) { GUI.Control("Label", text); }
        public static bool Button(string text) { return GUI.Control("Button", text); }
        public static bool Toggle(bool value, string text) { return GUI.Control("Toggle", text) ? !value : value; }
    }
}
