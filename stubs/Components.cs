// Stand-in for the Unity 4 engine's (UnityEngine) built-in components, headless: camera, renderers, meshes, audio, particles.
namespace UnityEngine
{
    // Orthographic on the game's 768 x 1024 frame; the camera's position is the screen centre (rotation ignored).
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 512f;

        /// <summary>
        /// Picks the first enabled camera on an active object, in creation order, with no tag
        /// check; Unity's Camera.main returns only a camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.s_Objects)
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled && go.activeInHierarchy)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        float Unit { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return transform.position + new Vector3((p.x - Screen.width * 0.5f) * Unit, (p.y - Screen.height * 0.5f) * Unit, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / Unit + Screen.width * 0.5f, d.y / Unit + Screen.height * 0.5f, d.z);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;

        /// <summary>
        /// Empty here; Unity recomputes the mesh's bounds from its vertices.
        /// </summary>
        public void RecalculateBounds()
        {
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    // Plays silently: isPlaying from Play until Stop, or until the clip's length has passed unless it loops.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        private bool m_Playing;
        private float m_StartTime;

        public bool isPlaying
        {
            get { return m_Playing && (loop || clip == null || Time.time - m_StartTime < clip.length); }
        }

        public void Play() { m_Playing = true; m_StartTime = Time.time; }
        public void Stop() { m_Playing = false; }

        /// <summary>
        /// Empty here; Unity plays the given clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    // Counts the emitted particles until Clear.
    public sealed class ParticleSystem : Component
    {
        public int particleCount { get; private set; }

        public void Play() { }
        public void Stop() { }
        public void Clear() { particleCount = 0; }

        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color color)
        {
            particleCount++;
        }
    }
}
