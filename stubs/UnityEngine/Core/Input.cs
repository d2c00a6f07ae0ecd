// Stand-in for the engine's input (UnityEngine.Input, Touch, TouchPhase, KeyCode), fed by the host through EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    /// <summary>One finger on the screen.</summary>
    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    /// <summary>Keyboard keys and mouse buttons, with the engine's numbering.</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
    }

    /// <summary>Input state of the current frame, as the host set it before the frame (see EngineHost.PressKey / SetTouches).</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly List<KeyCode> pendingPress = new List<KeyCode>();
        static readonly List<KeyCode> pendingRelease = new List<KeyCode>();
        static Touch[] pendingTouches;
        static Touch[] currentTouches = new Touch[0];

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>The touches of this frame (a copy).</summary>
        public static Touch[] touches => (Touch[])currentTouches.Clone();

        internal static void Press(KeyCode key) => pendingPress.Add(key);

        internal static void Release(KeyCode key) => pendingRelease.Add(key);

        internal static void SetTouches(Touch[] touches) => pendingTouches = (Touch[])touches.Clone();

        /// <summary>Applies what the host set since the last frame. Touches last one frame.</summary>
        internal static void BeginFrame()
        {
            down.Clear();
            foreach (KeyCode k in pendingPress)
            {
                if (held.Add(k))
                {
                    down.Add(k);
                }
            }
            foreach (KeyCode k in pendingRelease)
            {
                held.Remove(k);
            }
            pendingPress.Clear();
            pendingRelease.Clear();
            currentTouches = pendingTouches ?? new Touch[0];
            pendingTouches = null;
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            pendingPress.Clear();
            pendingRelease.Clear();
            pendingTouches = null;
            currentTouches = new Touch[0];
        }
    }
}
