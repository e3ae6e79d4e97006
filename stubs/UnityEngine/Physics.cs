// Part of the plain stand-in for Unity (not Unity's code): plain physics on axis-aligned boxes.
// A Rigidbody moves by its velocity (plus gravity); its solid colliders are pushed out of solid
// colliders that have no Rigidbody; trigger messages go to both sides; rays test the boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only Force and Impulse exist here. Unity's ForceMode also has Acceleration and
    /// VelocityChange.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        /// <summary>
        /// This is Unity's value for the three rotation flags together. The per-axis freeze flags,
        /// FreezePosition and FreezeAll that Unity also has are missing here.
        /// </summary>
        FreezeRotation = 112,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        // Kept only: nothing here turns a body.
        public RigidbodyConstraints constraints { get; set; }

        public Vector3 position { get => transform.position; set => transform.position = value; }

        // Impulse: force / mass added to the velocity at once; Force: over one physics step.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            velocity += force * (mode == ForceMode.Impulse ? 1f / m : Physics.FixedStep / m);
        }
    }

    public class Collider : Component
    {
        bool m_enabled = true;
        public bool enabled { get => m_enabled; set => m_enabled = value; }
        public bool isTrigger { get; set; }

        // The world box: the local box's corners through the transform, then their bounds.
        public Bounds bounds => WorldBox(LocalCenter, LocalSize);

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;

        internal Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Vector3 h = size * 0.5f, min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                Vector3 w = transform.TransformPoint(corner);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
            return Bounds.FromMinMax(min, max);
        }

        // The Rigidbody on this object or the nearest one up the tree.
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb) return rb;
                }
                return null;
            }
        }

        internal bool Live => m_enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.asset;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalCenter => center;
        /// <summary>
        /// The sphere is treated as its bounding cube, so a radius of 0.5 gives a 1 x 1 x 1 box.
        /// Its corners touch other boxes and are hit by rays, where Unity's round sphere would not
        /// be.
        /// </summary>
        internal override Vector3 LocalSize => Vector3.one * (2f * radius);
    }

    // Along the local Y axis.
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override Vector3 LocalCenter => center;
        /// <summary>
        /// The capsule is the box around it (2 * radius wide, at least 2 * radius high), so its
        /// rounded ends collide as square corners, unlike Unity's capsule.
        /// </summary>
        internal override Vector3 LocalSize => new Vector3(2f * radius, Math.Max(height, 2f * radius), 2f * radius);
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }

        public override string ToString() => $"Origin: {origin}, Dir: {direction}";
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    // Layer names get numbers on first use, from 8 up; "Default" is 0.
    public struct LayerMask
    {
        /// <summary>
        /// Only "Default" is known at the start. Unity's other built-in layers, such as "Water" or
        /// "UI", get numbers from 8 up here like any new name. A name Unity's project doesn't
        /// define gives -1 there but a new layer here.
        /// </summary>
        static readonly Dictionary<string, int> s_layers = new Dictionary<string, int> { ["Default"] = 0 };

        public static int NameToLayer(string layerName)
        {
            if (s_layers.TryGetValue(layerName, out int layer)) return layer;
            int next = Math.Max(8, s_layers.Values.Max() + 1);
            if (next > 31) return -1;
            return s_layers[layerName] = next;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        internal const float FixedStep = 0.02f;
        static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // The nearest enabled collider of an active object in the mask, within the distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(ray, 0f, out hitInfo, maxDistance, layerMask);

        // The ray against each box grown by the radius.
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(ray, radius, out hitInfo, maxDistance, layerMask);

        static bool Cast(Ray ray, float radius, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            float best = float.MaxValue;
            Vector3 o = ray.origin, d = ray.direction.normalized;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                Vector3 min = b.min - Vector3.one * radius, max = b.max + Vector3.one * radius;
                float tEnter = float.MinValue, tExit = float.MaxValue;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        miss = o[i] < min[i] || o[i] > max[i];
                        continue;
                    }
                    float t0 = (min[i] - o[i]) / d[i], t1 = (max[i] - o[i]) / d[i];
                    if (t0 > t1) (t0, t1) = (t1, t0);
                    if (t0 > tEnter) { tEnter = t0; axis = i; }
                    tExit = Math.Min(tExit, t1);
                    miss = tEnter > tExit;
                }
                // A ray that starts inside a box does not hit it, as in Unity.
                if (miss || axis < 0 || tEnter < 0f || tEnter > maxDistance || tEnter >= best) continue;
                best = tEnter;
                Vector3 n = Vector3.zero;
                if (axis == 0) n.x = d.x > 0 ? -1f : 1f;
                else if (axis == 1) n.y = d.y > 0 ? -1f : 1f;
                else n.z = d.z > 0 ? -1f : 1f;
                hit = new RaycastHit { collider = c, point = o + d * tEnter - n * radius, normal = n, distance = tEnter };
            }
            return best != float.MaxValue;
        }

        static List<Collider> Colliders() =>
            Runtime.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<Collider>().Where(c => c.Live).ToList();

        // One step: move the bodies, push them out of the fixed solids, then the trigger messages.
        internal static void Step(float dt)
        {
            List<Collider> colliders = Colliders();
            var owner = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            List<Rigidbody> bodies = Runtime.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<Rigidbody>().Where(r => !r.destroyed).ToList();

            foreach (Rigidbody rb in bodies)
            {
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.position += rb.velocity * dt;
                // Solid contacts send no OnCollisionEnter, OnCollisionStay or OnCollisionExit
                // here, unlike Unity.
                foreach (Collider c in colliders.Where(c => owner[c] == rb && !c.isTrigger))
                    foreach (Collider s in colliders.Where(s => owner[s] == null && !s.isTrigger))
                        PushOut(rb, c, s);
            }

            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in colliders.Where(c => owner[c] != null))
            {
                foreach (Collider b in colliders)
                {
                    if (!(a.isTrigger || b.isTrigger) || owner[b] == owner[a]) continue;
                    if (!a.bounds.Overlaps(b.bounds, true)) continue;
                    now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            }
            foreach (var pair in now.OrderBy(p => p.Item1.id).ThenBy(p => p.Item2.id))
            {
                string message = s_touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                SendTrigger(pair.Item1, pair.Item2, message, owner);
                SendTrigger(pair.Item2, pair.Item1, message, owner);
            }
            // Pairs that no longer overlap are just dropped from the set, so no OnTriggerExit is
            // ever sent, unlike Unity.
            s_touching = now;
        }

        static void PushOut(Rigidbody rb, Collider c, Collider s)
        {
            Bounds a = c.bounds, b = s.bounds;
            if (!a.Overlaps(b, false)) return;
            int axis = 0;
            float depth = float.MaxValue, sign = 1f;
            for (int i = 0; i < 3; i++)
            {
                float up = b.max[i] - a.min[i], down = a.max[i] - b.min[i];
                float dep = Math.Min(up, down);
                if (dep < depth) { depth = dep; axis = i; sign = up < down ? 1f : -1f; }
            }
            Vector3 push = Vector3.zero, v = rb.velocity;
            if (axis == 0) { push.x = sign * depth; if (v.x * sign < 0f) v.x = 0f; }
            else if (axis == 1) { push.y = sign * depth; if (v.y * sign < 0f) v.y = 0f; }
            else { push.z = sign * depth; if (v.z * sign < 0f) v.z = 0f; }
            rb.position += push;
            rb.velocity = v;
        }

        // To the scripts of the collider's object, and of its Rigidbody's object when that is another.
        static void SendTrigger(Collider self, Collider other, string message, Dictionary<Collider, Rigidbody> owner)
        {
            if (!self.Live || !other.Live) return;
            var targets = new List<GameObject> { self.gameObject };
            if (owner[self] && owner[self].gameObject != self.gameObject) targets.Add(owner[self].gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                    if (!b.destroyed) Runtime.Send(b, message, other);   // disabled ones too, as in Unity
        }
    }
}
