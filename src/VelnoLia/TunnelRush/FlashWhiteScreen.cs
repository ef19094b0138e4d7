using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// White overlay on the camera: FlashScreen sets it full, then it fades out.
    /// </summary>
    public class FlashWhiteScreen : MonoBehaviour
    {
        const float FADE_TIME = 0.5f;
        public float strength;

        public void FlashScreen()
        {
            strength = 1f;
        }

        void Update()
        {
            strength = Mathf.Max(0f, strength - Time.deltaTime / FADE_TIME);
        }
    }
}
