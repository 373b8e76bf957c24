// Stand-in for Unity's Input and KeyCode (UnityEngine): the host (or a test) sets the mouse and
// presses keys through the Set/Press extras; the frame driver turns that into per-frame state.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Home = 278,
    }

    public static class Input
    {
        private const int Buttons = 3;

        // Button state as the frame sees it, and this frame's edges.
        private static readonly bool[] held = new bool[Buttons];
        private static readonly bool[] down = new bool[Buttons];
        private static readonly bool[] up = new bool[Buttons];
        // Changes the host made since the last frame, played out one a frame.
        private static readonly Queue<bool>[] changes = { new Queue<bool>(), new Queue<bool>(), new Queue<bool>() };
        private static readonly bool[] lastSet = new bool[Buttons];

        private static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        // ---- host side (stand-in extras) ----

        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (lastSet[button] == pressed)
                return;
            lastSet[button] = pressed;
            changes[button].Enqueue(pressed);
        }

        /// <summary>The key is down during the next frame only.</summary>
        public static void PressKey(KeyCode key) { pressedKeys.Add(key); }

        // ---- game side ----

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }

        // ---- frame driver ----

        /// <summary>
        /// Takes at most one button change a frame, so a press and release both made between two
        /// frames still give a Down frame and then an Up frame.
        /// </summary>
        internal static void BeginFrame()
        {
            for (int b = 0; b < Buttons; b++)
            {
                down[b] = up[b] = false;
                if (changes[b].Count == 0)
                    continue;
                held[b] = changes[b].Dequeue();
                if (held[b]) down[b] = true; else up[b] = true;
            }
            keysDown.UnionWith(pressedKeys);
            pressedKeys.Clear();
        }

        internal static void EndFrame() { keysDown.Clear(); }

        internal static void Reset()
        {
            for (int b = 0; b < Buttons; b++)
            {
                held[b] = down[b] = up[b] = lastSet[b] = false;
                changes[b].Clear();
            }
            pressedKeys.Clear();
            keysDown.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
