// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (messages by reflection,
// coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (this is MonoBehaviour m && m.awoken && gameObject.live)
                    {
                        m.Call(value ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;

        /// <summary>Calls a message method, public or private, declared here or in a base class; false when there is none.</summary>
        internal bool Call(string name, object arg = null)
        {
            var key = (GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[key] = method;
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { arg }, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return true;
        }

        internal void Activate(bool on)
        {
            if (!on)
            {
                if (enabled)
                {
                    Call("OnDisable");
                }
                StopAllCoroutines();
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled)
            {
                Call("OnEnable");
            }
        }

        internal void Kill()
        {
            if (gameObject.live)
            {
                Activate(false);
            }
            if (awoken)
            {
                Call("OnDestroy");
            }
            StopAllCoroutines();
            all.Remove(this);
        }

        /// <summary>Runs the routine up to its first yield now, then once a frame after Update while its wait is over.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = this };
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.Where(c => c.owner == this))
            {
                c.done = true;
            }
        }

        internal static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (!c.done && c.frame != FrameLoop.frame && Time.time >= c.resumeAt)
                {
                    c.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add((this, methodName, Time.time + time));
        }

        public void CancelInvoke()
        {
            invokes.RemoveAll(i => i.target == this);
        }

        internal static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (Time.time >= i.time && invokes.Remove(i) && i.target)
                {
                    i.target.Call(i.method);
                }
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeAt;
        internal int frame;
        internal bool done;

        internal void Advance()
        {
            frame = FrameLoop.frame;
            try
            {
                done |= !routine.MoveNext();
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogError(e);
            }
            // Only WaitForSeconds delays the routine here. Any other yielded value, including
            // another Coroutine, resumes next frame. Unity waits for a yielded coroutine to
            // finish.
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }
    }

    /// <summary>Suspends a coroutine for a time in scaled time; one instance can be yielded many times.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
