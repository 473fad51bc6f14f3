// Stand-in of the Unity engine (not the engine itself): 2D physics queries and bodies, and the
// rendering and sound components as plain state. No physics solver, no rendering, no audio.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;

        // A force changes velocity over one fixed step, an impulse at once.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * ((mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f) / mass);
        }

        /// <summary>
        /// Bodies here move only by their velocity: gravityScale is not applied and nothing
        /// collides. Unity's 2D physics, by contrast, applies gravity and resolves contacts.
        /// </summary>
        internal static void Step(List<GameObject> objects)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Rigidbody2D body in go.GetComponents<Rigidbody2D>())
                        go.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // Where along start..end the segment enters the shape, from 0 to 1, or -1 for a miss.
        internal virtual float Cast(Vector2 start, Vector2 end) { return -1f; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override float Cast(Vector2 start, Vector2 end)
        {
            Vector2 a = (Vector2)transform.InverseTransformPoint(start) - offset;
            Vector2 b = (Vector2)transform.InverseTransformPoint(end) - offset;
            float enter = 0f, exit = 1f;
            float[] from = { a.x, a.y }, delta = { b.x - a.x, b.y - a.y }, half = { size.x / 2, size.y / 2 };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(delta[i]) < 1e-9f)
                {
                    if (Math.Abs(from[i]) > half[i]) return -1f;
                    continue;
                }
                float t1 = (-half[i] - from[i]) / delta[i], t2 = (half[i] - from[i]) / delta[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
                if (enter > exit) return -1f;
            }
            return enter;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float Cast(Vector2 start, Vector2 end)
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            Vector2 centre = transform.TransformPoint(offset), d = end - start, f = start - centre;
            float a = d.x * d.x + d.y * d.y, b = 2 * (f.x * d.x + f.y * d.y), c = f.x * f.x + f.y * f.y - r * r;
            if (c <= 0) return 0f;
            float disc = b * b - 4 * a * c;
            if (a < 1e-12f || disc < 0) return -1f;
            float t = (-b - (float)Math.Sqrt(disc)) / (2 * a);
            return t >= 0 && t <= 1 ? t : -1f;
        }
    }

    public class SpringJoint2D : Behaviour
    {
        public float distance = 1f;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; private set; }
        public Rigidbody2D rigidbody { get; private set; }

        /// <summary>Stand-in only: the contact with other that the host reports to a script.</summary>
        public Collision2D(GameObject other)
        {
            gameObject = other;
            rigidbody = other.GetComponent<Rigidbody2D>();
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Linecast(origin, origin + direction.normalized * distance, layerMask);
        }

        // The nearest active collider on the masked layers that the segment touches.
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider2D col in go.GetComponents<Collider2D>())
                {
                    float t = col.enabled ? col.Cast(start, end) : -1f;
                    if (t < 0 || t >= nearest) continue;
                    nearest = t;
                    best.collider = col;
                    best.point = start + (end - start) * t;
                    best.distance = (end - start).magnitude * t;
                }
            }
            return best;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        internal Material() { properties["_Color"] = Color.white; }
        internal Material(Material source) { properties = new Dictionary<string, object>(source.properties); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public bool HasProperty(string name) { return properties.ContainsKey(name); }
        public Color GetColor(string name) { return properties.TryGetValue(name, out object c) ? (Color)c : new Color(0, 0, 0, 0); }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetTextureOffset(string name, Vector2 offset) { properties[name + "_ST"] = offset; }
    }

    public class Renderer : Component
    {
        Material shared;
        bool own;
        internal bool visible = true;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// isVisible here reports a flag that starts true. In Unity it is true only while some
        /// camera renders the renderer.
        /// </summary>
        public bool isVisible { get { return visible; } }

        // Each renderer gets its own copy of the material the first time it is read.
        public Material material
        {
            get
            {
                if (!own)
                {
                    shared = shared is null ? new Material() : new Material(shared);
                    own = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                own = true;
            }
        }

        internal override Component CloneBuiltin()
        {
            Renderer copy = (Renderer)base.CloneBuiltin();
            copy.own = false;
            return copy;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }

    public class Camera : Behaviour { }

    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play and Stop here only set isPlaying, and no particles are emitted. In Unity, a system
        /// that does not loop also stops by itself once its duration has passed.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float offsetZ;
    }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public Color color = Color.white;
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
    }

    public class AudioClip : Object
    {
        // The blank placeholders hold no samples.
        public float length { get { return 0f; } }
    }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playing = new List<AudioSource>();
        double startedAt;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            if (clip is null) return;
            isPlaying = true;
            startedAt = Time.realtimeSinceStartup + delay;
            if (!playing.Contains(this)) playing.Add(this);
        }

        public void Stop()
        {
            isPlaying = false;
            playing.Remove(this);
        }

        internal override void Awaken()
        {
            if (playOnAwake && enabled) Play();
        }

        internal override Component CloneBuiltin()
        {
            AudioSource copy = (AudioSource)base.CloneBuiltin();
            copy.isPlaying = false;
            return copy;
        }

        // A clip that is not looping stops once its length has played.
        internal static void Tick()
        {
            foreach (AudioSource source in playing.ToArray())
                if (source.destroyed || (!source.loop && Time.realtimeSinceStartup - source.startedAt >= source.clip.length))
                {
                    source.isPlaying = false;
                    playing.Remove(source);
                }
        }

        internal static void Reset() { playing.Clear(); }
    }
}
