// Stand-in for the Unity engine (not Unity itself): renderers, text, animator, audio, particles, camera and
// meshes as plain state holders (no picture, no sound), and the 2D colliders with Physics2D's casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class AudioClip : Object { public float length = 60f; }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = Vector2.one;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        bool ownCopy;
        /// <summary>Reading gives this renderer its own copy of the shared material, the first time; setting shares again.</summary>
        public Material material
        {
            get
            {
                if (!ownCopy && shared != null) shared = new Material { name = shared.name, color = shared.color, mainTextureScale = shared.mainTextureScale };
                ownCopy = true;
                return shared;
            }
            set { shared = value; ownCopy = false; }
        }
        public Material[] sharedMaterials { get { return new[] { shared }; } }
        /// <summary>
        /// Gives the bounds from position and lossyScale alone, ignoring any sprite or mesh, unlike
        /// Unity, which uses the bounds of what is drawn.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Color[] colors;
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }
    public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh { get { return mesh; } } }

    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string state;
        public void Play(string stateName) { state = stateName; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        /// <summary>
        /// A trigger is stored as true and never cleared, unlike Unity, which resets it once a
        /// transition uses it. Play only records the state name.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public float time;
        public int timeSamples;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot { get; private set; }
        public float lastOneShotVolume { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, unlike Unity, where it turns false when a
        /// non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { lastOneShot = oneShot; lastOneShotVolume = volumeScale; }
    }

    public class ParticleSystem : Component
    {
        float rate = 10f, lifetime = 5f;
        bool emitting = true;
        Vector3 shapeScale = Vector3.one;
        public bool isPlaying { get; private set; }
        public void Simulate(float t, bool withChildren, bool restart) { }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime { get { return new MinMaxCurve(system.rate); } set { system.rate = value.constant; } }
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public Vector3 scale { get { return system.shapeScale; } set { system.shapeScale = value; } }
        }
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve startLifetime { get { return new MinMaxCurve(system.lifetime); } set { system.lifetime = value.constant; } }
        }
    }

    public class Camera : Behaviour
    {
        float? fixedAspect;
        public float orthographicSize = 5f;
        public float aspect { get { return fixedAspect ?? (float)Screen.width / Screen.height; } set { fixedAspect = value; } }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public Bounds bounds { get { return new Bounds(center, extent * 2f); } }
        internal Vector3 center { get { Vector3 s = transform.lossyScale; return transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0); } }
        internal virtual Vector3 extent { get { return Vector3.zero; } }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector3 extent { get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0) * 0.5f; } }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector3 extent { get { return new Vector3(worldRadius, worldRadius, 0); } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Vector2 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            return CircleCast(origin, 0f, direction, distance, layerMask);
        }

        // A circle of that radius swept from origin along direction; radius 0 is a ray.
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = new RaycastHit2D { distance = float.PositiveInfinity };
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // Every box is tested axis-aligned, from its centre and scaled extent. Rotation is
                // ignored, unlike Unity, which casts against the rotated shape.
                float d = c is CircleCollider2D circle ? rayCircle(origin, dir, c.center, circle.worldRadius + radius)
                                                       : roundedBox(origin, dir, c.center, c.extent, radius);
                if (d <= distance && d < best.distance)
                {
                    Vector2 at = origin + dir * d, min = c.center - c.extent, max = c.center + c.extent;
                    best = new RaycastHit2D { collider = c, distance = d,
                        point = radius == 0 ? at : new Vector2(Mathf.Clamp(at.x, min.x, max.x), Mathf.Clamp(at.y, min.y, max.y)) };
                }
            }
            if (best.collider == null) best.distance = 0;
            return best;
        }

        static float roundedBox(Vector2 o, Vector2 d, Vector2 center, Vector2 half, float r)
        {
            float t = Math.Min(rayBox(o, d, center, new Vector2(half.x + r, half.y)), rayBox(o, d, center, new Vector2(half.x, half.y + r)));
            if (r > 0)
                foreach (Vector2 corner in new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(1, 1) })
                    t = Math.Min(t, rayCircle(o, d, center + new Vector2(corner.x * half.x, corner.y * half.y), r));
            return t;
        }

        // distance along the ray to the box, 0 from inside, infinity when it misses
        static float rayBox(Vector2 o, Vector2 d, Vector2 center, Vector2 half)
        {
            float tMin = 0, tMax = float.PositiveInfinity;
            float[] origin = { o.x - center.x, o.y - center.y }, dir = { d.x, d.y }, size = { half.x, half.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(dir[i]) < 1e-8f) { if (Math.Abs(origin[i]) > size[i]) return float.PositiveInfinity; continue; }
                float t1 = (-size[i] - origin[i]) / dir[i], t2 = (size[i] - origin[i]) / dir[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            return tMin <= tMax ? tMin : float.PositiveInfinity;
        }

        static float rayCircle(Vector2 o, Vector2 d, Vector2 center, float r)
        {
            Vector2 m = o - center;
            float b = m.x * d.x + m.y * d.y, c = m.x * m.x + m.y * m.y - r * r;
            if (c <= 0) return 0;
            float disc = b * b - c;
            if (b > 0 || disc < 0) return float.PositiveInfinity;
            return -b - (float)Math.Sqrt(disc);
        }
    }
}
