// Stand-in for the Unity engine: GameObject, a named object holding components in a hierarchy;
// it wakes its behaviours when it becomes active in the hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool live;
        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Pass typeof(RectTransform) among the components to give the object a RectTransform.</summary>
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            Refresh();
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m)
            {
                MonoBehaviour.all.Add(m);
                if (live)
                {
                    m.Activate(true);
                }
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>() => GetComponent<T>() ?? (transform.parent == null ? default : transform.parent.gameObject.GetComponentInParent<T>());

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(components.OfType<T>());
                foreach (var child in transform.children)
                {
                    child.gameObject.Collect(found, includeInactive);
                }
            }
        }

        /// <summary>
        /// Any string is compared as it stands here, while Unity reports an error for a tag that is
        /// not defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            activeSelf = value;
            Refresh();
        }

        /// <summary>Calls the named method, public or private, on every behaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var m in components.OfType<MonoBehaviour>().ToArray())
            {
                received |= m.Call(methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            }
        }

        /// <summary>The first active object of that name; "A/B" finds the child path B under the first active A.</summary>
        public static GameObject Find(string name)
        {
            var parts = name.Split('/', 2);
            var found = all.FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy);
            found = parts.Length == 1 || found == null ? found : found.transform.Find(parts[1])?.gameObject;
            return found != null && found.activeInHierarchy ? found : null;
        }

        /// <summary>Wakes or puts to sleep the behaviours here and below when activeInHierarchy changed.</summary>
        internal void Refresh()
        {
            bool now = activeInHierarchy;
            if (now == live || destroyed)
            {
                return;
            }
            live = now;
            foreach (var m in components.OfType<MonoBehaviour>().ToArray())
            {
                m.Activate(now);
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.Refresh();
            }
        }

        internal GameObject CopyTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, transform is RectTransform) { tag = tag, layer = layer, activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (var child in transform.children)
            {
                child.gameObject.CopyTree(map).transform.Link(copy.transform);
            }
            return copy;
        }

        internal void Remove(Component c)
        {
            (c as MonoBehaviour)?.Kill();
            components.Remove(c);
            c.destroyed = true;
        }

        internal void Kill()
        {
            foreach (var child in transform.children.ToArray())
            {
                DestroyImmediate(child.gameObject);
            }
            foreach (var c in components.ToArray())
            {
                Remove(c);
            }
            transform.Link(null);
            all.Remove(this);
        }
    }
}
