// Stand-in for Unity physics: every collider is a sphere around its transform (radius from its size fields, else 0.5); raycasts, trigger/collision enter/exit and rigidbodies that move by their velocity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual float LocalRadius { get { return 0.5f; } }
        internal Vector3 WorldCenter { get { return transform.TransformPoint(LocalCenter); } }
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return LocalRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
        public Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * (2 * WorldRadius)); } }
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.m_parent) { Rigidbody rb = (Rigidbody)t.m_go.Own(typeof(Rigidbody)); if (rb != null) return rb; } return null; }
        }
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float t;
            if (!Physics.Intersect(this, ray, out t) || t > maxDistance) return false;
            hitInfo = Physics.MakeHit(this, ray, t);
            return true;
        }
    }

    /// <summary>
    /// This stub treats a box as a sphere whose radius is half its longest side, scaled by the
    /// largest axis of lossyScale, unlike Unity, which tests the actual box for rays and overlaps.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override float LocalRadius { get { return Mathf.Max(size.x, Mathf.Max(size.y, size.z)) / 2; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override float LocalRadius { get { return radius; } }
    }

    /// <summary>
    /// Height and direction are stored but never read here, so the capsule acts as a sphere of the
    /// given radius, unlike Unity, which uses the full capsule shape.
    /// </summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public int direction { get; set; } = 1;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override float LocalRadius { get { return radius; } }
    }

    public class PhysicMaterial : Object
    {
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    /// <summary>Moves by its velocity each fixed step unless kinematic; forces change the velocity. No gravity (there is no ground to stop on).</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        /// <summary>
        /// UseGravity starts true as in Unity, but this stub never reads it, while Unity adds
        /// Physics.gravity to such bodies each step.
        /// </summary>
        public bool useGravity { get; set; } = true;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime, m = mass > 0 ? mass : 1;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (dt / m); break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / m; break;
                default: velocity += force; break;
            }
        }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float k = explosionRadius > 0 ? 1 - dist / explosionRadius : 1;
            Vector3 dir = (dist > 1e-4f ? d / dist : Vector3.up) + Vector3.up * upwardsModifier;
            AddForce(dir.normalized * explosionForce * k, mode);
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> s_touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        internal static void Clear() { s_touching.Clear(); }
        static long Key(Collider a, Collider b) { int x = a.m_instanceId, y = b.m_instanceId; return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x; }
        static bool Usable(Collider c) { return c != null && c.m_enabled && Engine.Live(c); }

        static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.s_objects)
                if (go.activeInHierarchy) foreach (Component c in go.m_components) if (c is Collider && Usable((Collider)c)) list.Add((Collider)c);
            return list;
        }

        internal static bool Intersect(Collider c, Ray ray, out float t)
        {
            Vector3 oc = ray.origin - c.WorldCenter;
            float r = c.WorldRadius, b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r;
            t = 0;
            if (cc <= 0) return false; // rays that start inside a collider do not hit it (as Unity)
            float disc = b * b - cc;
            if (disc < 0) return false;
            t = -b - (float)Math.Sqrt(disc);
            return t >= 0;
        }
        internal static RaycastHit MakeHit(Collider c, Ray ray, float t)
        {
            Vector3 p = ray.GetPoint(t);
            return new RaycastHit { point = p, distance = t, normal = (p - c.WorldCenter).normalized, collider = c };
        }

        static List<RaycastHit> Cast(Ray ray, float maxDistance, int mask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                float t;
                if ((mask & (1 << c.gameObject.layer)) == 0) continue;
                if (Intersect(c, ray, out t) && t <= maxDistance) hits.Add(MakeHit(c, ray, t));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Cast(ray, maxDistance, layerMask).Count > 0; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(new Ray(origin, direction), maxDistance, layerMask); }

        /// <summary>One fixed step: rigidbodies move, then overlaps that began or ended send trigger/collision messages to both sides.</summary>
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.s_objects.ToArray())
                if (go.activeInHierarchy) foreach (Component c in go.m_components)
                    {
                        Rigidbody rb = c as Rigidbody;
                        if (rb != null && !rb.isKinematic && !rb.m_destroyed)
                        {
                            if (rb.drag > 0) rb.velocity *= 1f / (1f + rb.drag * dt);
                            go.m_transform.position += rb.velocity * dt;
                        }
                    }
            List<Collider> all = Colliders();
            // only a trigger or a body gets contacts: a pair of neither is skipped
            bool[] reacts = all.ConvertAll(c => c.isTrigger || c.attachedRigidbody != null).ToArray();
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            // Overlapping pairs are never pushed apart and no Stay messages are sent, unlike
            // Unity. Here a trigger counts even with no Rigidbody on either side and kinematic
            // bodies get collision messages, while Unity needs a Rigidbody for trigger messages
            // and a non-kinematic body for collision messages.
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!reacts[i] && !reacts[j]) continue;
                    if (a.gameObject == b.gameObject) continue;
                    long k = Key(a, b);
                    float r = a.WorldRadius + b.WorldRadius;
                    if ((a.WorldCenter - b.WorldCenter).sqrMagnitude >= r * r) continue;
                    now.Add(k);
                    if (!s_touching.ContainsKey(k)) entered.Add(s_touching[k] = new KeyValuePair<Collider, Collider>(a, b));
                }
            List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
            foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in new List<KeyValuePair<long, KeyValuePair<Collider, Collider>>>(s_touching))
            {
                if (now.Contains(p.Key)) continue;
                s_touching.Remove(p.Key);
                if (Usable(p.Value.Key) && Usable(p.Value.Value)) exited.Add(p.Value); // a collider switched off or destroyed leaves silently
            }
            foreach (KeyValuePair<Collider, Collider> p in entered) Contact(p.Key, p.Value, "Enter");
            foreach (KeyValuePair<Collider, Collider> p in exited) Contact(p.Key, p.Value, "Exit");
        }

        static void Contact(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                if (Usable(a) && Usable(b)) Engine.SendToObject(a.gameObject, "OnTrigger" + phase, b);
                if (Usable(a) && Usable(b)) Engine.SendToObject(b.gameObject, "OnTrigger" + phase, a);
                return;
            }
            if (Usable(a) && Usable(b)) Engine.SendToObject(a.gameObject, "OnCollision" + phase, new Collision { collider = b });
            if (Usable(a) && Usable(b)) Engine.SendToObject(b.gameObject, "OnCollision" + phase, new Collision { collider = a });
        }
    }
}
