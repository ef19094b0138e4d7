// Stand-in for the Unity engine: Transform (the object hierarchy with local and world position,
// rotation and scale) and RectTransform in a plain 2D model (anchored position = local x, y).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Space also has World, which this stub leaves out.
    /// </summary>
    public enum Space { Self }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// The setter is private here, so only SetParent reparents; in Unity parent can be set and
        /// acts as SetParent with the world pose kept.
        /// </summary>
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? p : parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Link(newParent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var s = parent == null ? Vector3.one : parent.lossyScale;
                localScale = new Vector3(scale.x / s.x, scale.y / s.y, scale.z / s.z);
            }
            gameObject.Refresh();
        }

        internal void Link(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        /// <summary>
        /// relativeTo is ignored: the turn is always about the local axis, as Unity's Space.Self
        /// does.
        /// </summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

        /// <summary>The child of that name, active or not; "A/B" walks a path of children.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if ((t = t.children.Find(c => c.name == part)) == null)
                {
                    break;
                }
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>The rectangle of sizeDelta around the pivot, which sits at the centre.</summary>
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }
}
