// Stand-in for Unity's physics, plain: bodies move by velocity and drag, triggers report enter and
// exit, rays test colliders. Solid collisions are not solved.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        bool kinematic;

        /// <summary>A kinematic body is moved by hand only, and reads as still.</summary>
        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                kinematic = value;
                if (value) velocity = angularVelocity = Vector3.zero;
            }
        }
        public float drag;

        /// <summary>An impulse on a body of unit mass changes its velocity by the force.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += force;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// Extents here ignore the transform's scale and rotation. In Unity, a collider's shape
        /// follows the object's lossy scale and rotation.
        /// </summary>
        internal virtual Vector3 Extents { get { return Vector3.zero; } }
        internal Vector3 Center { get { return transform.position; } }

        /// <summary>Both shapes are treated as boxes along the world axes for overlap.</summary>
        internal bool Overlaps(Collider other)
        {
            Vector3 d = Center - other.Center, e = Extents + other.Extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }

        /// <summary>Distance along the ray to the collider's box, or -1 when the ray misses.</summary>
        internal float Cast(Vector3 origin, Vector3 dir)
        {
            Vector3 c = Center, e = Extents;
            float[] o = { origin.x - c.x, origin.y - c.y, origin.z - c.z }, v = { dir.x, dir.y, dir.z }, ext = { e.x, e.y, e.z };
            double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(v[i]) < 1e-9)
                {
                    if (Math.Abs(o[i]) > ext[i]) return -1f;
                    continue;
                }
                double t1 = (-ext[i] - o[i]) / v[i], t2 = (ext[i] - o[i]) / v[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmax < Math.Max(tmin, 0)) return -1f;
            return (float)Math.Max(tmin, 0);
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 Extents { get { return new Vector3(radius, radius, radius); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Extents { get { return size * 0.5f; } }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static void Clear() { touching.Clear(); }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Host.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider && ((Collider)c).enabled) list.Add((Collider)c);
            return list;
        }

        /// <summary>One fixed step: bodies move and slow down; triggers hear bodies entering and leaving.</summary>
        internal static void Simulate(float dt)
        {
            var bodies = new List<Rigidbody>();
            foreach (GameObject go in Host.SceneObjects())
            {
                Rigidbody rb = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
                if (rb == null) continue;
                bodies.Add(rb);
                if (rb.isKinematic) continue;
                // No gravity is added here. Unity pulls every non-kinematic body down each step
                // unless useGravity is off.
                rb.transform.position += rb.velocity * dt;
                rb.velocity = rb.velocity * Mathf.Clamp01(1f - rb.drag * dt);
            }
            List<Collider> colliders = Colliders();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Rigidbody rb in bodies)
            {
                Collider body = rb.GetComponent<Collider>();
                if (body == null || !body.enabled || body.isTrigger) continue;
                foreach (Collider trigger in colliders)
                    if (trigger.isTrigger && trigger.gameObject != rb.gameObject && body.Overlaps(trigger))
                        now.Add(new KeyValuePair<Collider, Collider>(trigger, body));
            }
            // Only enter and exit are sent here. Unity also sends OnTriggerStay on every step
            // while a pair keeps touching.
            foreach (var pair in now)
                if (!touching.Contains(pair)) Send(pair, "OnTriggerEnter");
            foreach (var pair in touching)
                if (!now.Contains(pair) && pair.Key.IsAlive && pair.Value.IsAlive && pair.Key.gameObject.activeInHierarchy && pair.Value.gameObject.activeInHierarchy)
                    Send(pair, "OnTriggerExit");
            touching.Clear();
            foreach (var pair in now) touching.Add(pair);
        }

        static void Send(KeyValuePair<Collider, Collider> pair, string message)
        {
            pair.Key.gameObject.SendMessage(message, pair.Value);
            if (pair.Value.IsAlive) pair.Value.gameObject.SendMessage(message, pair.Key);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = c.Cast(origin, dir);
                // A ray that starts inside a box hits it here at distance 0. Unity's raycasts do
                // not detect colliders that contain the origin.
                if (d >= 0f && d <= distance) hits.Add(new RaycastHit { collider = c, distance = d, point = origin + dir * d });
            }
            return hits.ToArray();
        }
    }
}
