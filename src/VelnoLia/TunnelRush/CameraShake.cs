/*
 * While timeLeft is positive, each LateUpdate moves the object to a random point near its Awake
 * position, within a radius that shrinks linearly to zero. For example, Shake(0.2) gives radius
 * 0.1 after 0.25 s, and the object ends exactly at rest.
 */
using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Shakes the camera around its rest position; the shake dies out over SHAKE_TIME.
    /// </summary>
    public class CameraShake : MonoBehaviour
    {
        const float SHAKE_TIME = 0.5f;
        Vector3 restPosition;
        float amount;
        float timeLeft;

        void Awake()
        {
            restPosition = transform.localPosition;
        }

        public void Shake(float amount)
        {
            this.amount = amount;
            timeLeft = SHAKE_TIME;
        }

        void LateUpdate()
        {
            if (timeLeft > 0f)
            {
                timeLeft = Mathf.Max(0f, timeLeft - Time.deltaTime);
                transform.localPosition = restPosition + amount * (timeLeft / SHAKE_TIME) * Random.insideUnitSphere;
            }
        }
    }
}
