// Stand-in for the Unity engine's animation, sound, particles, rendering and camera (UnityEngine.Animator,
// AudioSource, AudioClip, ParticleSystem, Renderer, Material, Shader, Camera). Nothing is drawn or
// heard: each keeps what the scripts set, for the host to read back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1;
        // The last state played.
        public string state;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void Play(string stateName) => state = stateName;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // Time runs on the real clock while playing and stops at the clip's end.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public float time;
        public bool isPlaying { get; private set; }
        // How often Play was called.
        public int plays;

        public void Play()
        {
            time = 0;
            isPlaying = clip != null;
            plays++;
        }

        public void Pause() => isPlaying = false;

        internal void Advance(float seconds)
        {
            if (!isPlaying) return;
            time = System.Math.Min(time + seconds, clip.length);
            isPlaying = time < clip.length;
        }
    }

    public class ParticleSystem : Component
    {
        // How often Play was called.
        public int plays;

        public void Play() => plays++;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : default;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public static class Shader
    {
        static readonly Dictionary<string, Color> globals = new Dictionary<string, Color>();

        public static void SetGlobalColor(string name, Color value) => globals[name] = value;
        public static Color GetGlobalColor(string name) => globals.TryGetValue(name, out Color value) ? value : default;
    }

    // Orthographic, looking along +z.
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;

        public static Camera main => Engine.Components.OfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
            Vector3 at = transform.position;
            return new Vector3(at.x + (position.x / Screen.width - 0.5f) * width, at.y + (position.y / Screen.height - 0.5f) * height, at.z + position.z);
        }
    }
}
