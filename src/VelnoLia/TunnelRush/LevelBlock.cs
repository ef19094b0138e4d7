using UnityEngine;

namespace VelnoLia.TunnelRush {
    /**
 * A prefab that makes up our infinite tunnel.
 * Should contain a mesh renderer, collider and Interactable objects if desired.
 */
    public class LevelBlock : MonoBehaviour {
        // Our length, updated when calling CalcBounds within the editor
        // We cache this at edit-time because it is expensive to calculate, since it
        // iterates over all child mesh renderers. However, this is what determines
        // when the prefab shifts to the end of the queue, so must be accurate, even
        // if the parent object and children are transformed!
        [SerializeField]
        [HideInInspector]
        float length = 50f;

        public float BlockLength
        {
            get
            {
                return length;
            }
        }

        /**
		 * Calculates the length of this prefab and assigns it to the 'length' variable.
		 */
        public void CalcBounds () {
            MeshFilter[] filters = GetComponentsInChildren<MeshFilter> ();
            float min = float.MaxValue, max = float.MinValue;

            for (int i = 0; i < filters.Length; i++) {
                MeshFilter filter = filters[i];
                // Each filter needs a sharedMesh. With no filters, min and max keep their starting
                // values and the computed length is meaningless.
                Bounds localBounds = filter.sharedMesh.bounds;

                // Get the mesh bounds in world space
                Vector3 bmin = filter.transform.TransformPoint (localBounds.min);
                Vector3 bmax = filter.transform.TransformPoint (localBounds.max);
                // Min and max are taken over both corners, because a rotated or mirrored transform
                // can swap which corner has the smaller z.
                min = Mathf.Min (min, Mathf.Min (bmin.z, bmax.z));
                max = Mathf.Max (max, Mathf.Max (bmin.z, bmax.z));
            }

            length = max - min;
        }
    }
}
