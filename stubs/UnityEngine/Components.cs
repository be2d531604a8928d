// Stand-in of the Unity engine's built-in components and assets. Camera projects for real (orthographic
// HUD camera with 1 world unit = 1 pixel, perspective cameras by fieldOfView); the rest are plain state
// holders: nothing is drawn or heard (Renderer, Material, Light, RenderSettings, ParticleSystem, AudioSource,
// AudioListener, GUITexture, Texture2D, AudioClip).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public Color backgroundColor;
        /// <summary>
        /// Unlike Unity, where orthographicSize sets the view's height, an orthographic camera here
        /// always maps one world unit to one pixel.
        /// </summary>
        internal bool orthographic;

        public static Camera main =>
            PlayerLoop.SceneObjects().Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
                .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // Half the screen's height, in world units at distance 1 (perspective) or in pixels (orthographic).
        float Scale(float depth) => orthographic ? 1f : depth * Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2f) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2f) / (Screen.height / 2f);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float s = Scale(local.z);
            if (!orthographic && Mathf.Abs(s) < 1E-06f) s = 1E-06f;
            return new Vector3(Screen.width / 2f + local.x / s, Screen.height / 2f + local.y / s, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float s = Scale(position.z);
            return transform.TransformPoint(new Vector3((position.x - Screen.width / 2f) * s, (position.y - Screen.height / 2f) * s, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();

        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        internal readonly System.Collections.Generic.Dictionary<string, Color> _colors = new System.Collections.Generic.Dictionary<string, Color>();

        public void SetColor(string name, Color value) => _colors[name] = value;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class AudioClip : Object
    {
    }

    public class Light : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public float intensity = 1f;
    }

    public enum FogMode { Linear = 1, Exponential = 2 }

    public static class RenderSettings
    {
        public static Color ambientLight;
        public static Color fogColor;
        public static FogMode fogMode = FogMode.Linear;
        public static bool fog;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
    }

    public class AudioSource : Behaviour
    {
        public bool ignoreListenerPause;
        public float pitch = 1f;
        internal AudioClip lastOneShot;

        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets isPlaying and nothing is heard; unlike Unity, isPlaying stays true until
        /// Stop, since no clip ever ends.
        /// </summary>
        public void Play() => isPlaying = true;
        /// <summary>
        /// The delay is ignored: unlike Unity, isPlaying turns true at once.
        /// </summary>
        public void Play(ulong delay) => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
        }

        public Color startColor = new Color(1f, 1f, 1f, 1f);
        public float startSpeed = 5f;
        public int maxParticles = 1000;
        Particle[] _particles = new Particle[0];

        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play emits nothing: unlike Unity, the system holds only the particles SetParticles
        /// stored, which GetParticles copies back.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, _particles.Length);
            System.Array.Copy(_particles, particles, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size) => _particles = particles.Take(size).ToArray();
    }
}
