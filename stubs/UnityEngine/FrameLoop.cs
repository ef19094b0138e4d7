// Stand-in for the Unity engine: the player loop that the host and tests drive, and Time.
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class FrameLoop
    {
        public const float FixedStep = 0.02f;
        internal static int frame;
        static float fixedTime;

        /// <summary>One frame: Start, FixedUpdate per fixed step due, Update, Invokes, coroutines, LateUpdate, Destroys.</summary>
        public static void Step(float dt)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in MonoBehaviour.all.ToArray())
            {
                if (b && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            float frameDelta = Time.deltaTime;
            Time.deltaTime = FixedStep;
            // Unlike Unity, no maximum delta limits how many FixedUpdate calls one long frame
            // runs, and Time.time is not switched to a fixed-step time inside FixedUpdate as it is
            // in Unity.
            for (fixedTime += frameDelta; fixedTime >= FixedStep; fixedTime -= FixedStep)
            {
                Send("FixedUpdate");
            }
            Time.deltaTime = frameDelta;
            Send("Update");
            MonoBehaviour.RunInvokes();
            MonoBehaviour.RunCoroutines();
            Send("LateUpdate");
            Object.DestroyDoomed();
            Input.EndFrame();
        }

        static void Send(string message)
        {
            foreach (var b in MonoBehaviour.all.ToArray())
            {
                if (b && b.started && b.isActiveAndEnabled)
                {
                    b.Call(message);
                }
            }
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0f; t < seconds - dt / 2f; t += dt)
            {
                Step(dt);
            }
        }

        public static void SendPause(bool paused)
        {
            foreach (var b in MonoBehaviour.all.ToArray().Where(b => b.gameObject.activeInHierarchy))
            {
                b.Call("OnApplicationPause", paused);
            }
        }

        public static void SendQuit()
        {
            foreach (var b in MonoBehaviour.all.ToArray().Where(b => b.gameObject.activeInHierarchy))
            {
                b.Call("OnApplicationQuit");
            }
        }

        /// <summary>Destroys every object at once and clears time and the engine's static state.</summary>
        public static void Reset()
        {
            foreach (var g in GameObject.all.ToArray().Where(g => g.transform.parent == null))
            {
                Object.DestroyImmediate(g);
            }
            Object.DestroyDoomed();
            MonoBehaviour.coroutines.Clear();
            MonoBehaviour.invokes.Clear();
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = fixedTime = 0f;
            Time.timeScale = 1f;
            Input.Reset();
            PlayerPrefs.Reset();
            Shader.Reset();
            RenderSettings.Reset();
            LayerMask.Reset();
        }
    }
}
