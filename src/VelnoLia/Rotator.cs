/*
 * Rotates its transform every frame by axis times speed times deltaTime as Euler angles, so a
 * non-unit axis also scales the rate.
 */
using UnityEngine;

namespace VelnoLia
{
    public class Rotator : MonoBehaviour
    {
        [Tooltip("Rotation Speed in degrees per second")]
        public float speed = 100;

        [Tooltip("Axis to rotate about")]
        public Vector3 axis = Vector3.forward;

        void Update()
        {
            transform.Rotate(axis * speed * Time.deltaTime);
        }
    }
}
