// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUISkin, GUIStyle, GUIContent) and its
// renderer: what is drawn is recorded, not rendered, and text is measured plainly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class GUI
    {
        public class Drawn
        {
            public string what;
            public Rect rect;
            public string text;
            public Color color;
        }

        public static GUISkin skin;
        public static int depth;
        public static Color color = new Color(1f, 1f, 1f, 1f);

        /// <summary>What the current frame drew, in order.</summary>
        public static readonly List<Drawn> drawn = new List<Drawn>();

        /// <summary>A click that the current frame's GUI calls see, set by Frames.Click.</summary>
        internal static (float x, float y)? click;

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Record("Button", position, text);
            return click.HasValue && position.Contains(click.Value.x, click.Value.y);
        }

        public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, content.text); }

        public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, image.name); }

        private static void Record(string what, Rect rect, string text)
        {
            drawn.Add(new Drawn { what = what, rect = rect, text = text, color = color });
        }
    }

    public class GUISkin : Object
    {
        private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

        public GUIStyle GetStyle(string styleName)
        {
            if (!styles.TryGetValue(styleName, out GUIStyle style))
                styles[styleName] = style = new GUIStyle();
            return style;
        }
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    /// <summary>
    /// Measures text with a fixed width per character (half the font size) and a fixed line height
    /// (the font size), wrapping words to the given width; rich-text tags take no room.
    /// </summary>
    public class GUIStyle
    {
        public int fontSize;

        private float CharWidth { get { return fontSize / 2f; } }

        private static string Plain(GUIContent content) { return Regex.Replace(content.text ?? "", "<[^>]*>", ""); }

        public float CalcHeight(GUIContent content, float width)
        {
            int lines = 0;
            foreach (string line in Plain(content).Split('\n'))
            {
                lines++;
                float x = 0;
                foreach (string word in line.Split(' '))
                {
                    float w = word.Length * CharWidth;
                    if (x > 0 && x + CharWidth + w > width) { lines++; x = w; }
                    else x += (x > 0 ? CharWidth : 0) + w;
                }
            }
            return lines * fontSize;
        }

        public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
        {
            string plain = Plain(content);
            minWidth = plain.Split(' ', '\n').Max(w => w.Length) * CharWidth;
            maxWidth = plain.Split('\n').Max(l => l.Length) * CharWidth;
        }
    }
}
