using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Blood overlay on the camera: full when enabled, fading out over FADE_TIME.
    /// </summary>
    public class FadeBloodScreenOverlay : MonoBehaviour
    {
        const float FADE_TIME = 2f;
        public float strength;

        void OnEnable()
        {
            strength = 1f;
        }

        void OnDisable()
        {
            strength = 0f;
        }

        void Update()
        {
            strength = Mathf.Max(0f, strength - Time.deltaTime / FADE_TIME);
        }
    }
}
