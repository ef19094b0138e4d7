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
        static Touch[] touchList = new Touch[0];

        public static Vector3 acceleration { get; private set; }
        public static int touchCount => touchList.Length;
        public static Touch GetTouch(int index) => touchList[index];
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        /// <summary>The key reads as released until the end of the next frame.</summary>
        public static void PressKeyUp(KeyCode key) { keysUp.Add(key); }
        public static void SetTouches(params Touch[] touches) { touchList = touches; }
        public static void SetAcceleration(Vector3 a) { acceleration = a; }
        public static void EndFrame() { keysUp.Clear(); }

        public static void Reset()
        {
            axes.Clear();
            keysUp.Clear();
            touchList = new Touch[0];
            acceleration = Vector3.zero;
        }
    }
}
