// Stand-in for the Unity engine: cameras, textures, materials, shader globals, renderers, meshes,
// sprites and particle systems. Nothing is drawn; only their state is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main => Array.Find(Object.FindObjectsOfType<Camera>(), c => c.enabled && c.gameObject.tag == "MainCamera");
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
        internal MeshFilter owner;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        /// <summary>
        /// Never gives null here, even for an unknown name, while Unity returns null when no shader
        /// of that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
        public static void SetGlobalVector(string name, Vector3 value) { globals[name] = value; }
        public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out var v) ? (float)v : 0f;
        public static void Reset() { globals.Clear(); }
    }

    public class Material : Object
    {
        internal Renderer owner;
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; shader = source.shader; mainTexture = source.mainTexture; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static bool fog { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;

        public static void Reset()
        {
            skybox = null;
            fog = false;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }

        /// <summary>The renderer's own copy of its material, made on first access.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterial != null && sharedMaterial.owner != this)
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)", owner = this };
                return sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>The filter's own copy of its mesh, made on first access.</summary>
        public Mesh mesh
        {
            get
            {
                if (sharedMesh != null && sharedMesh.owner != this)
                    sharedMesh = new Mesh { name = sharedMesh.name + " Instance", bounds = sharedMesh.bounds, owner = this };
                return sharedMesh;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
        }

        Particle[] buffer = new Particle[0];
        public int maxParticles { get; set; } = 1000;
        public bool isPlaying { get; private set; }

        /// <summary>Emits maxParticles particles spread over the unit sphere around the system.</summary>
        public void Play()
        {
            int n = maxParticles;
            buffer = new Particle[n];
            for (int i = 0; i < n; i++)
            {
                float y = 1f - 2f * (i + 0.5f) / n, r = MathF.Sqrt(1f - y * y), a = 2.39996f * i;
                buffer[i].position = new Vector3(r * MathF.Cos(a), y, r * MathF.Sin(a));
            }
            isPlaying = true;
        }

        public void Stop() { isPlaying = false; }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(buffer.Length, particles.Length);
            Array.Copy(buffer, particles, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            buffer = new Particle[size];
            Array.Copy(particles, buffer, size);
        }
    }
}
