// Stand-in for Unity's immediate-mode GUI, GUIText and ScaleMode (UnityEngine): nothing is drawn;
// DrawTexture records a line for each call in the current OnGUI phase.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum ScaleMode
    {
        ScaleAndCrop,
    }

    public static class GUI
    {
        /// <summary>Stand-in extra: this frame's draws, e.g. "DrawTexture (0, 0, 320, 480) 64x64".</summary>
        public static List<string> drawn = new List<string>();

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            string size = image == null ? "null" : image.width + "x" + image.height;
            drawn.Add(string.Format(CultureInfo.InvariantCulture, "DrawTexture ({0}, {1}, {2}, {3}) {4}",
                position.x, position.y, position.width, position.height, size));
        }

        /// <summary>Nobody clicks the immediate-mode GUI here.</summary>
        public static bool Button(Rect position, string text) { return false; }

        internal static void BeginFrame() { drawn.Clear(); }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Vector2 pixelOffset;
    }
}
