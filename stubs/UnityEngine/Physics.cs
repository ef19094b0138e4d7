// Stand-in for the Unity engine: colliders, layers and a real sphere cast against box colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The world box of the collider's corners.</summary>
        public Bounds bounds => WorldBounds();

        Bounds WorldBounds()
        {
            Vector3 min = default, max = default;
            for (int i = 0; i < 8; i++)
            {
                var corner = center + 0.5f * new Vector3((i & 1) == 0 ? -size.x : size.x, (i & 2) == 0 ? -size.y : size.y, (i & 4) == 0 ? -size.z : size.z);
                var p = transform.TransformPoint(corner);
                min = i == 0 ? p : Vector3.Min(min, p);
                max = i == 0 ? p : Vector3.Max(max, p);
            }
            return new Bounds(0.5f * (min + max), max - min);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        static LayerMask() { Reset(); }

        public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out var l) ? l : -1;
        public static void Register(int layer, string layerName) { layers[layerName] = layer; }

        public static void Reset()
        {
            layers.Clear();
            layers["Default"] = 0;
            layers["TransparentFX"] = 1;
            layers["Ignore Raycast"] = 2;
            layers["Water"] = 4;
            layers["UI"] = 5;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>
        /// Sweeps a sphere along the ray against the world box of every enabled BoxCollider on an active
        /// object; boxes the sphere already overlaps at the start are not hit, as in Unity.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            var dir = direction.normalized;
            bool found = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                var b = box.bounds;
                if ((b.ClosestPoint(origin) - origin).magnitude <= radius) continue;
                // Enter the box grown by the radius, then trace the rounded box from there: the
                // gap to a convex box never overshoots the first contact.
                float t = 0f, tExit = maxDistance, gap = float.PositiveInfinity;
                for (int k = 0; k < 3; k++)
                {
                    if (dir[k] == 0f) { if (origin[k] < b.min[k] - radius || origin[k] > b.max[k] + radius) t = float.PositiveInfinity; continue; }
                    float t1 = (b.min[k] - radius - origin[k]) / dir[k], t2 = (b.max[k] + radius - origin[k]) / dir[k];
                    t = Mathf.Max(t, Mathf.Min(t1, t2));
                    tExit = Mathf.Min(tExit, Mathf.Max(t1, t2));
                }
                for (int i = 0; i < 100 && t <= tExit && gap > 1e-4f; i++)
                {
                    var c = origin + t * dir;
                    gap = (b.ClosestPoint(c) - c).magnitude - radius;
                    if (gap > 1e-4f) t += gap;
                }
                if (gap > 1e-4f || (found && t >= hitInfo.distance)) continue;
                found = true;
                hitInfo = new RaycastHit { collider = box, distance = t };
            }
            return found;
        }
    }
}
