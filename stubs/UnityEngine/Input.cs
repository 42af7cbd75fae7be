// Stand-in for the Unity engine (UnityEngine.Input, KeyCode): simulated keys and mouse; a press is "down" for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    // The keys the game names; the mouse buttons follow Mouse0 (Mouse0 + button).
    public enum KeyCode { Escape = 27, R = 114, T = 116, LeftControl = 306, Mouse0 = 323 }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        // ---- extras (not Unity): simulated input, read by the next EngineLoop.Step ----
        public static void PressKey(KeyCode key) { if (s_Held.Add(key)) s_PendingDown.Add(key); }
        public static void ReleaseKey(KeyCode key) => s_Held.Remove(key);
        public static void PressMouseButton(int button) => PressKey(KeyCode.Mouse0 + button);
        public static void ReleaseMouseButton(int button) => ReleaseKey(KeyCode.Mouse0 + button);
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        // Start of a frame: pending presses become this frame's edges.
        internal static void BeginFrame()
        {
            s_Down.UnionWith(s_PendingDown);
            s_PendingDown.Clear();
        }

        // End of a frame: the one-frame flags are cleared.
        internal static void EndFrame()
        {
            s_Down.Clear();
        }

        internal static void ResetState()
        {
            s_Held.Clear(); s_PendingDown.Clear(); s_Down.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
