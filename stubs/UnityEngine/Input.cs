// Stand-in for Unity's Input, Touch, TouchPhase, KeyCode and Screen; the host feeds them each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();
        static HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        public static int touchCount => s_Touches.Count;

        public static Touch GetTouch(int index) => s_Touches[index];

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

        // Host side: the one touch, kept until changed or cleared.
        public static void SetTouch(Vector2 position, TouchPhase phase)
        {
            s_Touches.Clear();
            s_Touches.Add(new Touch { position = position, phase = phase });
        }

        public static void ClearTouches() => s_Touches.Clear();

        // Host side: the key reads as down during the next frame only.
        public static void PressKey(KeyCode key) => s_Pressed.Add(key);

        internal static void BeginFrame()
        {
            s_Down = s_Pressed;
            s_Pressed = new HashSet<KeyCode>();
        }

        internal static void EndFrame() => s_Down.Clear();

        internal static void Clear()
        {
            s_Touches.Clear();
            s_Pressed.Clear();
            s_Down.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;

        public static int height { get; private set; } = 1920;

        // Host side.
        public static void SetSize(int w, int h)
        {
            width = w;
            height = h;
        }
    }
}
