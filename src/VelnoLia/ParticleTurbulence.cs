/*
 * Displaces the particles of the attached particle system each frame with a Perlin noise field
 * that drifts over time, running in edit mode as well as play mode. Update reacquires the system
 * if needed and resizes the shared particle buffer whenever maxParticles changes. It then copies
 * the live particles out, lets UpdateParticles move them, and writes the same count back.
 */
using UnityEngine;

namespace VelnoLia
{
    [RequireComponent(typeof(ParticleSystem))]
    [ExecuteInEditMode]
    public class ParticleTurbulence : MonoBehaviour
    {
        ParticleSystem system;
        ParticleSystem.Particle[] particles;

        [Tooltip("Frequency of the turbulence field")]
        public float frequency = 0.5f;
        [Tooltip("Amount particles are affected by turbulence")]
        public float amplitude = 10f;
        [Tooltip("Speed at which the turbulence field changes over time")]
        public float evolutionSpeed = 1f;

        void Start()
        {
            system = GetComponent<ParticleSystem>();
            particles = new ParticleSystem.Particle[system.maxParticles];
        }

        void Update()
        {

            if (system == null)
            {
                system = GetComponent<ParticleSystem>();
            }
            // Reallocating when maxParticles changes keeps the buffer length matched to the
            // system's capacity.
            if (particles == null || system.maxParticles != particles.Length)
            {
                particles = new ParticleSystem.Particle[system.maxParticles];
            }
            if (system.isPlaying)
            {
                // count is how many live particles were copied, so only that prefix of the buffer
                // is edited and written back.
                int count = system.GetParticles(particles);
                UpdateParticles(particles, count);
                system.SetParticles(particles, count);
            }
        }

        protected virtual void UpdateParticles(ParticleSystem.Particle[] particles, int particleCount)
        {
            float dt = Time.deltaTime;
            float time = Time.time;
            Vector3 noiseOffset = evolutionSpeed * time * Vector3.one;
            // Scaling by deltaTime keeps drift per second independent of frame rate. For example,
            // amplitude 10 at 0.02 s gives strength 0.2, so an axis moves by about ±0.1 at most,
            // since the noise minus 0.5 lies near ±0.5.
            float strength = amplitude * dt;

            for (int i = 0; i < particleCount; ++i)
            {
                ParticleSystem.Particle particle = particles[i];
                Vector3 pos = particle.position;
                Vector3 noiseCoord = (pos + noiseOffset) * frequency;
                // Each axis samples noise from the other two coordinates, so the three offsets
                // differ.
                pos.x += strength * (Mathf.PerlinNoise(noiseCoord.y, noiseCoord.z) - 0.5f);
                pos.y += strength * (Mathf.PerlinNoise(noiseCoord.z, noiseCoord.x) - 0.5f);
                pos.z += strength * (Mathf.PerlinNoise(noiseCoord.x, noiseCoord.y) - 0.5f);
                particles[i].position = pos;
            }
        }
    }
}
