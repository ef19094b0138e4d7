using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Overlay that blinks on and off while enabled: the grace time after a hit.
    /// </summary>
    public class FadingHealth : MonoBehaviour
    {
        const float BLINK_TIME = 0.125f;
        public float strength;
        float elapsed;

        void OnEnable()
        {
            elapsed = 0f;
            strength = 1f;
        }

        void OnDisable()
        {
            strength = 0f;
        }

        void Update()
        {
            elapsed += Time.deltaTime;
            strength = (int)(elapsed / BLINK_TIME) % 2 == 0 ? 1f : 0f;
        }
    }
}
