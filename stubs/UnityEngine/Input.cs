// Stand-in of the Unity engine: input, time and screen. The host sets the input frame by frame;
// key presses and releases, touches and mouse clicks last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Space, UpArrow, DownArrow, LeftArrow, RightArrow }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly List<Touch> touches = new List<Touch>();
        static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition;

        public static bool GetKey(string name) { return held.Contains(name); }
        public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
        public static bool GetKeyDown(string name) { return down.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
        public static bool GetKeyUp(string name) { return up.Contains(name); }
        public static bool GetKeyUp(KeyCode key) { return GetKeyUp(Name(key)); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        static string Name(KeyCode key)
        {
            switch (key)
            {
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
                default: return "space";
            }
        }

        // The host's side.
        public static void PressKey(string name) { held.Add(name); down.Add(name); }
        public static void ReleaseKey(string name) { held.Remove(name); up.Add(name); }
        public static void AddTouch(Vector2 position, TouchPhase phase) { touches.Add(new Touch { position = position, phase = phase }); }
        public static void MouseButton(bool pressed)
        {
            if (pressed && !mouseHeld) mouseDown = true;
            if (!pressed && mouseHeld) mouseUp = true;
            mouseHeld = pressed;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            touches.Clear();
            mouseDown = mouseUp = false;
        }

        internal static void ReleaseAll() { held.Clear(); mouseHeld = false; mousePosition = Vector3.zero; }
    }

    public static class Time
    {
        public static float deltaTime { get { return 1f / 60f; } }
        public static float fixedDeltaTime { get { return 1f / 60f; } }
        public static float time { get { return (float)Engine.now; } }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 600;
    }
}
