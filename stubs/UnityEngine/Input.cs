// Stand-in for the Unity 4 engine: input (set by the host through PlayerLoop.PressKey/SetMousePosition/
// SetMouseButton: a key pressed counts as down for the next frame only, a mouse button stays held until
// released) and Random.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Space = 32
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        internal static readonly HashSet<int> mouseButtonsHeld = new HashSet<int>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>True while the button (0 left, 1 right, 2 middle; a touch is 0) is held down.</summary>
        public static bool GetMouseButton(int button)
        {
            return mouseButtonsHeld.Contains(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }

    public static class Random
    {
        private static System.Random s_random = new System.Random();

        /// <summary>min inclusive, max exclusive (max when they are equal).</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_random.Next(min, max);
        }

        /// <summary>min and max both inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)s_random.NextDouble() * (max - min);
        }
    }
}
