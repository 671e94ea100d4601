// Stand-in for the Unity engine (UnityEngine.Physics, colliders, Rigidbody): plain, runs the game's code headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// VelocityChange is not defined, unlike in Unity's ForceMode; the three values given match
    /// Unity's.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal static readonly List<Collider> colliders = new List<Collider>();
        static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, origin + direction.normalized * maxDistance, 0f, layerMask, out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            return Cast(start, end, 0f, layerMask, out hitInfo);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, origin + direction.normalized * maxDistance, radius, layerMask, out hitInfo);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            var found = new List<Collider>();
            foreach (Collider c in Active(layerMask))
                if (c.OverlapsSphere(position, radius)) found.Add(c);
            return found.ToArray();
        }

        static List<Collider> Active(int layerMask)
        {
            var list = new List<Collider>();
            foreach (Collider c in colliders)
                if (c != null && c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
            return list;
        }

        static bool Cast(Vector3 a, Vector3 b, float radius, int layerMask, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in Active(layerMask))
            {
                float t;
                Vector3 normal, point;
                if (!c.Cast(a, b, radius, out t, out normal, out point)) continue;
                float d = (b - a).magnitude * t;
                if (d >= best) continue;
                best = d;
                hit.collider = c;
                hit.distance = d;
                hit.normal = normal;
                hit.point = point;
            }
            return hit.collider != null;
        }

        internal static void StepTriggers()
        {
            List<Collider> live = Active(~0);
            List<Bounds> box = live.ConvertAll(c => c.bounds);
            var now = new Dictionary<long, Collider[]>();
            var enter = new List<Collider[]>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // A pair is reported even when neither object has a Rigidbody, unlike Unity,
                    // which needs one on at least one side before it sends trigger messages.
                    if (!a.isTrigger && !b.isTrigger || !Overlap(box[i], box[j]) || a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { a = live[j]; b = live[i]; }
                    long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
                    now[key] = new[] { a, b };
                    if (!touching.ContainsKey(key)) enter.Add(now[key]);
                }
            var exit = new List<Collider[]>();
            foreach (var p in touching)
                if (!now.ContainsKey(p.Key) && p.Value[0] != null && p.Value[1] != null) exit.Add(p.Value);
            touching = now;
            // Only enter and exit are sent; Unity also sends OnTriggerStay on each physics step
            // while a pair keeps touching.
            foreach (Collider[] p in enter) Send("OnTriggerEnter", p);
            foreach (Collider[] p in exit) Send("OnTriggerExit", p);
        }

        static void Send(string message, Collider[] p)
        {
            if (p[0] != null && p[1] != null) p[0].gameObject.SendMessage(message, p[1], SendMessageOptions.DontRequireReceiver);
            if (p[0] != null && p[1] != null) p[1].gameObject.SendMessage(message, p[0], SendMessageOptions.DontRequireReceiver);
        }

        static bool Overlap(Collider a, Collider b)
        {
            SphereCollider s = b as SphereCollider ?? a as SphereCollider;
            // Two boxes count as overlapping when their world-aligned bounds meet, so rotated
            // boxes can touch here where Unity finds them apart.
            return s == null || (s == b ? a : b).OverlapsSphere(s.WorldCenter, s.WorldRadius);
        }

        static bool Overlap(Bounds x, Bounds y)
        {
            Vector3 d = x.center - y.center, e = (x.size + y.size) * 0.5f;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public abstract Bounds bounds { get; }

        internal abstract bool Cast(Vector3 a, Vector3 b, float radius, out float t, out Vector3 normal, out Vector3 point);
        internal abstract bool OverlapsSphere(Vector3 c, float r);

        internal static float[] F(Vector3 v) { return new[] { v.x, v.y, v.z }; }
        internal static Vector3 V(float[] f) { return new Vector3(f[0], f[1], f[2]); }

        internal float AxisScale(int axis)
        {
            var e = new float[3];
            e[axis] = 1f;
            return (transform.TransformPoint(V(e)) - transform.position).magnitude;
        }

        void Awake()
        {
            Physics.colliders.Add(this);
            EngineLoop.FixedStepDone -= Physics.StepTriggers;
            EngineLoop.FixedStepDone += Physics.StepTriggers;
        }

        void OnDestroy() { Physics.colliders.Remove(this); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                float[] min = { float.MaxValue, float.MaxValue, float.MaxValue }, max = { float.MinValue, float.MinValue, float.MinValue };
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    float[] w = F(transform.TransformPoint(center + new Vector3(corner.x * size.x, corner.y * size.y, corner.z * size.z)));
                    for (int k = 0; k < 3; k++)
                    {
                        min[k] = Math.Min(min[k], w[k]);
                        max[k] = Math.Max(max[k], w[k]);
                    }
                }
                return new Bounds((V(min) + V(max)) * 0.5f, V(max) - V(min));
            }
        }

        internal override bool Cast(Vector3 a, Vector3 b, float radius, out float t, out Vector3 normal, out Vector3 point)
        {
            Vector3 start = transform.InverseTransformPoint(a);
            float[] la = F(start), d = F(transform.InverseTransformPoint(b) - start), c = F(center), sz = F(size);
            float enter = float.MinValue, exit = float.MaxValue;
            int axis = -1;
            bool miss = false;
            for (int i = 0; i < 3; i++)
            {
                // The box grows by the radius on each axis, so a sphere cast tests a bigger box
                // with square corners and can hit near a corner where Unity's rounded sweep
                // misses.
                float half = sz[i] * 0.5f + radius / AxisScale(i);
                float lo = c[i] - half, hi = c[i] + half;
                if (d[i] == 0f)
                {
                    miss |= la[i] < lo || la[i] > hi;
                    continue;
                }
                float t0 = (lo - la[i]) / d[i], t1 = (hi - la[i]) / d[i];
                if (t0 > t1) { float s = t0; t0 = t1; t1 = s; }
                if (t0 > enter) { enter = t0; axis = i; }
                if (t1 < exit) exit = t1;
            }
            t = enter;
            normal = point = Vector3.zero;
            if (miss || axis < 0 || enter < 0f || enter > 1f || enter > exit) return false;
            var n = new float[3];
            n[axis] = d[axis] > 0f ? -1f : 1f;
            normal = (transform.TransformPoint(center + V(n)) - transform.TransformPoint(center)).normalized;
            point = a + (b - a) * t - normal * radius;
            return true;
        }

        internal override bool OverlapsSphere(Vector3 c, float r)
        {
            float[] l = F(transform.InverseTransformPoint(c)), m = F(center), sz = F(size);
            for (int i = 0; i < 3; i++) l[i] = Math.Clamp(l[i], m[i] - sz[i] * 0.5f, m[i] + sz[i] * 0.5f);
            return (transform.TransformPoint(V(l)) - c).sqrMagnitude <= r * r;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal float WorldRadius { get { return radius * Math.Max(AxisScale(0), Math.Max(AxisScale(1), AxisScale(2))); } }

        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); } }

        internal override bool Cast(Vector3 a, Vector3 b, float radius, out float t, out Vector3 normal, out Vector3 point)
        {
            Vector3 c = WorldCenter, d = b - a, m = a - c;
            float r = WorldRadius, R = r + radius;
            float qa = Vector3.Dot(d, d), qb = Vector3.Dot(m, d), qc = Vector3.Dot(m, m) - R * R, disc = qb * qb - qa * qc;
            t = qa > 0f && disc >= 0f ? (-qb - (float)Math.Sqrt(disc)) / qa : -1f;
            normal = point = Vector3.zero;
            if (qc < 0f || t < 0f || t > 1f) return false;
            normal = (a + d * t - c).normalized;
            point = c + normal * r;
            return true;
        }

        internal override bool OverlapsSphere(Vector3 c, float r)
        {
            float R = WorldRadius + r;
            return (WorldCenter - c).sqrMagnitude <= R * R;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        Vector3 acceleration;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) acceleration += force;
            else velocity += force;
        }

        /// <summary>
        /// The position is ignored, so no torque is added, unlike Unity.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }

        /// <summary>
        /// The body moves with no collision response and passes through colliders, unlike Unity,
        /// where colliders stop a non-kinematic Rigidbody.
        /// </summary>
        void FixedUpdate()
        {
            Vector3 a = acceleration + (useGravity ? Physics.gravity : Vector3.zero);
            acceleration = Vector3.zero;
            if (isKinematic) return;
            velocity += a * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
        }
    }
}
