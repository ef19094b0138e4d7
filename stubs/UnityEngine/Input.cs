// Stand-in for the Unity engine: Input, read by the game and set by the host and tests.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27, Space = 32 }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly Touch[] touchList = new Touch[0];

        /// <summary>This machine has no touch screen and no accelerometer.</summary>
        public static Vector3 acceleration => Vector3.zero;
        public static int touchCount => touchList.Length;
        public static Touch GetTouch(int index) => touchList[index];
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        /// <summary>The key reads as released until the end of the next frame.</summary>
        public static void PressKeyUp(KeyCode key) { keysUp.Add(key); }
        public static void EndFrame() { keysUp.Clear(); }

        public static void Reset()
        {
            axes.Clear();
            keysUp.Clear();
        }
    }
}
