using UnityEngine;

namespace VelnoLia.TunnelRush
{
    /// <summary>
    /// Broken-glass burst shown where the player was hit.
    /// </summary>
    public static class Broken
    {
        public static void StartBrokenEffect(ParticleSystem particle, Vector3 position)
        {
            particle.gameObject.SetActive(true);
            particle.transform.position = position;
            particle.Play();
        }
    }
}
