// Stand-in for Unity's legacy Input manager: per-frame key and mouse state, mouse position, typed
// text, scroll and the four default axes, all set by the host. A press shows in the coming frame
// (GetKeyDown) and stays held until released; a release shows in the coming frame (GetKeyUp), or in
// the frame after when the press was not seen by a frame yet, so a tap gives Down then Up. No
// devices, no input settings, no smoothing (GetAxis is not offered).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> releaseLater = new HashSet<KeyCode>();
        private static string text = "";
        private static Vector3 position;
        private static float deltaX, deltaY, scroll;

        private const float MouseSensitivity = 0.1f;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static bool GetMouseButton(int button) { return held.Contains(MouseKey(button)); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(MouseKey(button)); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(MouseKey(button)); }

        /// <summary>True in a frame where any key or mouse button went down.</summary>
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static string inputString { get { return text; } }
        public static Vector3 mousePosition { get { return position; } }
        public static Vector2 mouseScrollDelta { get { return new Vector2(0f, scroll); } }

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Axis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Axis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return deltaX * MouseSensitivity;
                case "Mouse Y": return deltaY * MouseSensitivity;
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        private static float Axis(KeyCode plus, KeyCode plusAlt, KeyCode minus, KeyCode minusAlt)
        {
            float value = 0f;
            if (held.Contains(plus) || held.Contains(plusAlt)) value += 1f;
            if (held.Contains(minus) || held.Contains(minusAlt)) value -= 1f;
            return value;
        }

        // Mouse buttons share the key state under KeyCode.Mouse0..Mouse6, as in Unity.
        private static KeyCode MouseKey(int button) { return KeyCode.Mouse0 + button; }

        #region Host

        internal static void PressKey(KeyCode key)
        {
            releaseLater.Remove(key);
            if (held.Add(key)) down.Add(key);
        }

        internal static void ReleaseKey(KeyCode key)
        {
            if (!held.Contains(key)) return;
            if (down.Contains(key)) { releaseLater.Add(key); return; }
            held.Remove(key);
            up.Add(key);
        }

        internal static void PressMouse(int button) { PressKey(MouseKey(button)); }
        internal static void ReleaseMouse(int button) { ReleaseKey(MouseKey(button)); }

        /// <summary>Moves the pointer (screen pixels); the move is the frame's "Mouse X/Y".</summary>
        internal static void SetMousePosition(Vector3 newPosition)
        {
            deltaX += newPosition.x - position.x;
            deltaY += newPosition.y - position.y;
            position = newPosition;
        }

        internal static void AddText(string chars) { text += chars; }
        internal static void SetScroll(float y) { scroll = y; }

        /// <summary>Called by Runtime at the end of each frame: held keys stay held.</summary>
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode key in releaseLater) { held.Remove(key); up.Add(key); }
            releaseLater.Clear();
            text = "";
            scroll = deltaX = deltaY = 0f;
        }

        #endregion
    }
}
