// Stand-in for the Unity engine: colliders as axis-aligned boxes, ray and line casts, trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal abstract Vector3 Center { get; }
        internal abstract Vector3 Extents { get; }
        internal bool Live => Alive && enabled && gameObject.activeInHierarchy;

        internal bool Overlaps(Collider o)
        {
            Vector3 d = Center - o.Center, e = Extents + o.Extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 Center => transform.position + transform.rotation * Vector3.Scale(center, transform.lossyScale);

        /// <summary>The bounds of the turned box.</summary>
        internal override Vector3 Extents
        {
            get
            {
                // A turned box is replaced by its axis-aligned bounds, so casts and trigger
                // overlaps can hit space around its corners, unlike Unity's oriented box.
                Vector3 h = Vector3.Scale(size, transform.lossyScale) / 2, r = default;
                Quaternion q = transform.rotation;
                foreach (var axis in new[] { new Vector3(h.x, 0, 0), new Vector3(0, h.y, 0), new Vector3(0, 0, h.z) })
                {
                    Vector3 a = q * axis;
                    r += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
                }
                return r;
            }
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2;
        public float radius { get; set; } = 0.5f;
        internal override Vector3 Center => transform.position + center;
        /// <summary>
        /// The capsule is treated as an upright box that ignores the transform's rotation and
        /// scale, unlike Unity, where it is a capsule.
        /// </summary>
        internal override Vector3 Extents => new Vector3(radius, Math.Max(height / 2, radius), radius);
    }

    public enum RigidbodyConstraints { None, FreezeRotation }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

        /// <summary>The nearest solid collider on the ray, passing over triggers and the one it starts in.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            // Triggers are always skipped here, unlike Unity, where a raycast hits triggers by
            // default.
            foreach (var c in Engine.components.OfType<Collider>().Where(c => c.Live && !c.isTrigger))
            {
                Vector3 min = c.Center - c.Extents, max = c.Center + c.Extents;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                    float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                    float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                    if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (miss || near > far || near <= 0 || near > maxDistance) continue;
                if (hitInfo.collider == null || near < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = near, point = ray.origin + ray.direction * near };
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) =>
            Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end));

        /// <summary>Sends OnTriggerEnter and OnTriggerExit to both objects of each pair that starts or stops overlapping.</summary>
        internal static void Step()
        {
            var live = Engine.components.OfType<Collider>().Where(c => c.Live).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if ((live[i].isTrigger || live[j].isTrigger) && live[i].gameObject != live[j].gameObject && live[i].Overlaps(live[j]))
                        now.Add((live[i], live[j]));
            foreach (var p in now.Where(p => !pairs.Contains(p)).ToList()) Report(p, "OnTriggerEnter");
            foreach (var p in pairs.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList()) Report(p, "OnTriggerExit");
            pairs.Clear();
            pairs.UnionWith(now);
        }

        /// <summary>Disabled scripts get trigger messages too, as in the engine.</summary>
        static void Report((Collider a, Collider b) p, string message)
        {
            foreach (var m in p.a.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, message, p.b);
            foreach (var m in p.b.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, message, p.a);
        }
    }
}
