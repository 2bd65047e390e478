// Stand-in for Unity's 2D physics, camera and renderers (not the engine): box colliders, ray and area queries,
// trigger messages after each fixed step, the main camera's view and sprite visibility.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    /// <summary>size (1 x 1 unless set) times the object's absolute lossyScale, centred on its position.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds => Physics2D.Box(transform, size);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Reset() { ignored.Clear(); touching.Clear(); }

        /// <summary>A box of the given size times the absolute lossyScale, centred on the position.</summary>
        internal static Bounds Box(Transform t, Vector2 size)
        {
            Vector3 s = t.lossyScale;
            return new Bounds(t.position, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
        }

        static (int, int) Key(Collider2D a, Collider2D b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (!a || !b) return;
            if (ignore) ignored.Add(Key(a, b)); else ignored.Remove(Key(a, b));
        }

        /// <summary>Enabled colliders on active objects whose layer is in the mask.</summary>
        static List<Collider2D> Colliders(int mask) => Object.FindObjectsOfType<Collider2D>()
            .Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0).ToList();

        static bool Overlap(Vector2 min, Vector2 max, Bounds b)
            => min.x < b.max.x && max.x > b.min.x && min.y < b.max.y && max.y > b.min.y;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, direction, distance, layerMask).ToArray();

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
            => Cast(start, end - start, (end - start).magnitude, layerMask).ToArray();

        /// <summary>Hits nearest first; a ray that starts inside a box hits it at distance 0; a zero direction tests the origin.</summary>
        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int mask)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 d = direction.sqrMagnitude < 1e-12f ? Vector2.zero : direction.normalized;
            foreach (Collider2D c in Colliders(mask))
            {
                Bounds b = c.bounds;
                float enter = 0f, exit = distance;
                bool hit = true;
                for (int axis = 0; axis < 2 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, v = axis == 0 ? d.x : d.y;
                    float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                    if (Math.Abs(v) < 1e-9f) { hit = o >= lo && o <= hi; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                    hit = enter <= exit;
                }
                if (hit) hits.Add(new RaycastHit2D { collider = c, distance = enter, point = origin + d * enter });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
            => OverlapAreaAll(pointA, pointB, layerMask).FirstOrDefault();

        /// <summary>Strict: boxes that only touch at an edge do not overlap.</summary>
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            var min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            var max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            return Colliders(layerMask).Where(c => Overlap(min, max, c.bounds)).ToArray();
        }

        /// <summary>After each fixed step: OnTriggerEnter2D to both objects of each pair, one at least a trigger,
        /// that overlaps now and did not at the step before.</summary>
        internal static void Step()
        {
            List<Collider2D> all = Colliders(AllLayers);
            var now = new HashSet<(int, int)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger || ignored.Contains(Key(a, b))) continue;
                    Bounds ab = a.bounds;
                    if (!Overlap(ab.min, ab.max, b.bounds)) continue;
                    now.Add(Key(a, b));
                    if (!touching.Contains(Key(a, b))) entered.Add((a, b));
                }
            touching = now;
            foreach (var (a, b) in entered)
            {
                if (a && b) a.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                // The first receiver may have destroyed either collider.
                if (a && b) b.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        [NonSerialized] float? fixedAspect;
        public float aspect { get => fixedAspect ?? (float)Screen.width / Screen.height; set => fixedAspect = value; }

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        internal Bounds view => new Bounds(transform.position, new Vector3(orthographicSize * 2f * aspect, orthographicSize * 2f, 0));

        /// <summary>From pixels to world units through the orthographic view and the Screen size.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, p.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        /// <summary>Enabled, active, and its bounds overlapping the main camera's view.</summary>
        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                if (!enabled || !gameObject.activeInHierarchy || !cam) return false;
                Bounds v = cam.view, b = bounds;
                return b.min.x <= v.max.x && b.max.x >= v.min.x && b.min.y <= v.max.y && b.max.y >= v.min.y;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        /// <summary>The sprite's size in units, set by the host.</summary>
        public Vector2 size = Vector2.one;
        public override Bounds bounds => Physics2D.Box(transform, size);
    }
}
