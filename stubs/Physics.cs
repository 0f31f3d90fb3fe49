// Stand-in for the game engine's physics (UnityEngine Physics, Collider, Rigidbody, Collision,
// RaycastHit, LayerMask): axis-aligned boxes, gravity with landing on top faces, contact
// messages and raycasts. Plain behaviour for the scripts, not a physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An axis-aligned box of size around position + center.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal Vector3 min => transform.position + center - size / 2;
        internal Vector3 max => transform.position + center + size / 2;
    }

    /// <summary>
    /// Only None exists here; Unity's freeze flags are absent.
    /// </summary>
    public enum RigidbodyConstraints { None }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public struct LayerMask
    {
        int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider a, Collider b)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Active() =>
            Engine.Active<Collider>().Where(c => c.enabled).ToList();

        /// <summary>Nearest enabled collider of an active object whose layer is in the mask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction / direction.magnitude;
            float best = maxDistance;
            foreach (Collider c in Active().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                // near starts at 0, so a box that holds the origin is hit at distance 0; Unity's
                // raycast does not detect a collider the origin is inside.
                float near = 0, far = float.PositiveInfinity;
                float[] o = { origin.x, origin.y, origin.z }, v = { d.x, d.y, d.z };
                float[] lo = { c.min.x, c.min.y, c.min.z }, hi = { c.max.x, c.max.y, c.max.z };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(v[i]) < 1e-9) { if (o[i] < lo[i] || o[i] > hi[i]) near = float.PositiveInfinity; continue; }
                    float t1 = (lo[i] - o[i]) / v[i], t2 = (hi[i] - o[i]) / v[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near <= best)
                {
                    best = near;
                    hitInfo = new RaycastHit { transform = c.transform, collider = c, point = origin + d * near, distance = near };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Non-kinematic bodies fall and move; a falling body stops on a top face it would pass
        /// through. Then contacts begin: OnTriggerEnter or OnCollisionEnter to both objects, once
        /// until they part.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            List<Collider> all = Active();
            foreach (Rigidbody rb in Engine.Active<Rigidbody>().Where(r => !r.isKinematic).ToList())
            {
                if (rb.useGravity) rb.velocity += gravity * dt;
                Vector3 p = rb.transform.position + rb.velocity * dt;
                Collider own = all.FirstOrDefault(c => c.gameObject == rb.gameObject && !c.isTrigger);
                if (own != null && rb.velocity.y < 0)
                {
                    float bottomOld = own.min.y, bottomNew = bottomOld + rb.velocity.y * dt;
                    Vector3 lo = own.min + (p - rb.transform.position), hi = own.max + (p - rb.transform.position);
                    float? top = null;
                    foreach (Collider c in all.Where(c => c.gameObject != rb.gameObject && !c.isTrigger))
                        if (bottomNew < c.max.y && bottomOld >= c.max.y - 1e-4f && lo.x < c.max.x && hi.x > c.min.x && lo.z < c.max.z && hi.z > c.min.z)
                            top = Math.Max(top ?? c.max.y, c.max.y);
                    if (top is float y) { p.y += y - bottomNew; rb.velocity = Vector3.zero; }
                }
                rb.transform.position = p;
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in all.Where(c => c.GetComponent<Rigidbody>() != null))
                foreach (Collider b in all.Where(c => c.gameObject != a.gameObject && Touch(a, c)))
                    now.Add(a.id < b.id ? (a, b) : (b, a));
            List<(Collider a, Collider b)> begun = now.Where(p => !contacts.Contains(p)).ToList();
            contacts.Clear();
            contacts.UnionWith(now);
            // Only enter messages are sent; Unity also sends stay and exit messages, which never
            // arrive here.
            foreach (var (a, b) in begun)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        static bool Touch(Collider a, Collider b)
        {
            const float e = 1e-3f;
            Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
            return a0.x <= b1.x + e && b0.x <= a1.x + e && a0.y <= b1.y + e && b0.y <= a1.y + e && a0.z <= b1.z + e && b0.z <= a1.z + e;
        }

        static void Enter(Collider self, Collider other)
        {
            foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (self.isTrigger || other.isTrigger) Engine.Send(m, "OnTriggerEnter", other);
                else Engine.Send(m, "OnCollisionEnter", new Collision { gameObject = other.gameObject, collider = other });
        }
    }
}
