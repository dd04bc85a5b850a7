// Stand-in for the Unity engine's immediate-mode GUI: labels and buttons are recorded as the screen's lines, and a button returns true once when the host pressed its text.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyleState
    {
        public Texture2D background;
    }

    [Serializable]
    public class GUIStyle
    {
        public int fontSize;
        public RectOffset padding = new RectOffset();
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            normal.background = other.normal.background;
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
    }

    public class GUIContent
    {
        public string text;
        public Texture image;

        public GUIContent(string text, Texture image = null)
        {
            this.text = text;
            this.image = image;
        }
    }

    public class GUILayoutOption
    {
    }

    public static class GUI
    {
        internal static List<string> screen;
        internal static string pressed;

        public static GUISkin skin { get; set; }

        // Rich-text tags dropped and lines joined, as a reader sees the text.
        internal static string Clean(string text)
        {
            return Regex.Replace(text ?? "", "<[^>]*>", "").Replace("\n", " ").Trim();
        }

        internal static void Add(string kind, GUIContent content, GUIStyle style)
        {
            Texture image = content.image ?? (content.text == "" && style != null ? style.normal.background : null);
            string line = (image != null ? "[" + image.name + "] " : "") + Clean(content.text);
            if(screen != null && line.Trim() != "")
            {
                screen.Add(kind + line.Trim());
            }
        }

        internal static bool Pressed(GUIContent content)
        {
            Add("button ", content, null);
            if(screen == null || pressed == null || Clean(content.text) != pressed)
            {
                return false;
            }
            pressed = null;
            return true;
        }

        public static void Label(Rect position, string text) { Add("label  ", new GUIContent(text), null); }
        public static void Label(Rect position, string text, GUIStyle style) { Add("label  ", new GUIContent(text), style); }
        public static void Label(Rect position, Texture image) { Add("label  ", new GUIContent("", image), null); }
        public static bool Button(Rect position, string text) { return Pressed(new GUIContent(text)); }
        public static bool Button(Rect position, GUIContent content) { return Pressed(content); }
    }

    // Layout calls draw nothing; labels and buttons go through GUI.
    public static class GUILayout
    {
        static readonly Rect none = new Rect();

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical() { }
        public static void EndVertical() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        /// <summary>
        /// Width and Height return null here, unlike Unity, which returns a layout option, and no
        /// GUILayout call records a size or a placement.
        /// </summary>
        public static GUILayoutOption Width(float width) { return null; }
        public static GUILayoutOption Height(float height) { return null; }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(none, text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(none, text, style); }
        public static void Label(Texture image, params GUILayoutOption[] options) { GUI.Label(none, image); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.Add("label  ", content, null); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(none, text); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Button(none, content); }
    }
}
