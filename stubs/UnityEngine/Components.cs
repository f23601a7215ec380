// Stand-in for the Unity engine's built-in components (UnityEngine): Time, Screen, the orthographic
// Camera, renderers with bounds, 2D rigidbodies and trigger colliders, silent audio sources, and
// particle systems and line renderers that draw nothing (they hold the colours and settings the
// game sets). Not the real engine.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            realtimeSinceStartup += frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at a 1080 by 1920 portrait screen; Unity reports the real display or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Maps as an orthographic, unrotated camera over the full screen; Unity's Camera also
        /// handles perspective, rotation and its pixel rect.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                c.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize,
                c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                ((position.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((position.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height,
                position.z - c.z);
        }

        internal Bounds ViewBounds => new Bounds(transform.position, new Vector3(2f * orthographicSize * aspect, 2f * orthographicSize, 0f));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        // Stand-in: the size of the mesh in local units (a sprite sets it from its scale).
        public Vector3 meshSize = Vector3.one;
        internal bool visible;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(meshSize.x * s.x), Math.Abs(meshSize.y * s.y), Math.Abs(meshSize.z * s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        /// <summary>
        /// Positions are discarded, unlike Unity, which stores them for drawing.
        /// </summary>
        public void SetPosition(int index, Vector3 position)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float emissionRate = 10f;
        public float startLifetime = 1f;
    }

    // Plain and silent: a clip holds no sound, and a source holds what it plays.
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        // A silent one-shot is over as soon as it starts.
        public void PlayOneShot(AudioClip clip) { }
    }

    /// <summary>
    /// Only velocity moves a body, with no gravity, mass or drag; Unity's dynamic Rigidbody2D falls
    /// under gravity by default.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>
    /// There is no isTrigger flag: every overlapping pair with a rigidbody gets trigger messages,
    /// whereas Unity sends them only when one of the colliders is a trigger and sends collision
    /// messages otherwise.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        private static int nextId;
        internal readonly int id = ++nextId;

        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();

        internal Vector3 Center => transform.position;

        internal abstract Bounds Box { get; }

        internal bool Overlaps(Collider2D other)
        {
            if (this is CircleCollider2D a && other is CircleCollider2D b)
            {
                Vector3 d = a.Center - b.Center;
                d.z = 0f;
                return d.magnitude <= a.WorldRadius + b.WorldRadius;
            }
            if (this is CircleCollider2D circle) return circle.TouchesBox(other.Box);
            if (other is CircleCollider2D round) return round.TouchesBox(Box);
            return Box.Intersects(other.Box);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Bounds Box
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(Center, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override Bounds Box => new Bounds(Center, new Vector3(2f * WorldRadius, 2f * WorldRadius, 0f));

        internal bool TouchesBox(Bounds box)
        {
            Vector3 c = Center;
            float x = Mathf.Clamp(c.x, box.min.x, box.max.x);
            float y = Mathf.Clamp(c.y, box.min.y, box.max.y);
            float dx = c.x - x, dy = c.y - y;
            return dx * dx + dy * dy <= WorldRadius * WorldRadius;
        }
    }

    public class BoxCollider : Behaviour { }

    public static class Physics2D
    {
        private static readonly bool[,] ignored = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored[layer1, layer2];
    }
}
