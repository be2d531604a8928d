// Stand-in of the Unity engine's physics (Rigidbody, Collider, Physics, Collision): rigid bodies integrate
// velocity and angular velocity each fixed step; box, sphere and mesh colliders (a mesh as its bounding box)
// meet and part with OnCollisionEnter/OnCollisionExit; Raycast and Linecast test against enabled colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
        internal Vector3 angularVelocity;
        internal float mass = 1f;
        internal float drag;
        internal float angularDrag = 0.05f;
        /// <summary>
        /// One scalar fixed at 1, whatever the mass or colliders, whereas Unity derives an inertia
        /// tensor from both.
        /// </summary>
        internal float inertia = 1f; // moment of inertia about every axis through the centre
        internal bool useGravity = true;
        [NonSerialized] Vector3 _force, _torque;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => Apply(force, Vector3.zero, mode);
        public void AddTorque(Vector3 torque) => _torque += torque;
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) =>
            Apply(force, Vector3.Cross(position - transform.position, force), mode);

        void Apply(Vector3 force, Vector3 torque, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    _force += force;
                    _torque += torque;
                    break;
                // In Acceleration and VelocityChange modes the torque is dropped.
                // AddForceAtPosition in those modes therefore changes no spin, whereas in Unity a
                // force applied off the centre turns the body in every mode.
                case ForceMode.Acceleration:
                    _force += force * mass;
                    break;
                case ForceMode.Impulse:
                    velocity += force / mass;
                    angularVelocity += torque / inertia;
                    break;
                case ForceMode.VelocityChange:
                    velocity += force;
                    break;
            }
        }

        /// <summary>
        /// Bodies move only by their own velocities here. Touching colliders raise messages but are
        /// never pushed apart or bounced, whereas Unity resolves the contact.
        /// </summary>
        internal void Integrate(float dt)
        {
            velocity += _force / mass * dt;
            if (useGravity) velocity.y -= 9.81f * dt;
            angularVelocity += _torque / inertia * dt;
            _force = _torque = Vector3.zero;
            velocity *= Mathf.Clamp(1f - drag * dt, 0f, 1f);
            angularVelocity *= Mathf.Clamp(1f - angularDrag * dt, 0f, 1f);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;
            transform.position += velocity * dt;
            float speed = angularVelocity.magnitude;
            if (speed > 1E-07f)
                transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal Vector3 center;
        internal Vector3 size = new Vector3(1f, 1f, 1f);

        internal virtual bool IsSphere => false;
        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal Vector3 Half => size / 2f;
        internal Rigidbody Body => gameObject.GetComponentInParent<Rigidbody>();
        internal bool Active => !_destroyed && enabled && gameObject.activeInHierarchy;

        internal Vector3 ClosestPoint(Vector3 p)
        {
            if (IsSphere)
            {
                Vector3 d = p - WorldCenter;
                return d.magnitude <= size.x ? p : WorldCenter + d.normalized * size.x;
            }
            Vector3 l = transform.InverseTransformPoint(p) - center;
            Vector3 h = Half;
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return transform.TransformPoint(l + center);
        }

        // Where a segment from origin along dir (length 1 = the whole of dir) first enters this collider, or -1;
        // a segment that starts inside does not count, as in Unity.
        internal float Cast(Vector3 origin, Vector3 dir)
        {
            if (IsSphere)
            {
                Vector3 m = origin - WorldCenter;
                float a = Vector3.Dot(dir, dir), b = Vector3.Dot(m, dir), c = Vector3.Dot(m, m) - size.x * size.x;
                if (c <= 0f || a < 1E-12f) return -1f;
                float disc = b * b - a * c;
                if (disc < 0f) return -1f;
                float t = (-b - Mathf.Sqrt(disc)) / a;
                return t >= 0f ? t : -1f;
            }
            Vector3 o = transform.InverseTransformPoint(origin) - center, d = transform.InverseTransformDirection(dir), h = Half;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(ds[i]) < 1E-12f)
                {
                    if (Mathf.Abs(os[i]) > hs[i]) return -1f;
                    continue;
                }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax && tmin >= 0f ? tmin : -1f;
        }

        internal bool Overlaps(Collider other, out Vector3 point)
        {
            if (IsSphere || other.IsSphere)
            {
                Collider sphere = IsSphere ? this : other, rest = IsSphere ? other : this;
                point = rest.ClosestPoint(sphere.WorldCenter);
                return (point - sphere.WorldCenter).magnitude <= sphere.size.x;
            }
            point = (ClosestPoint(other.WorldCenter) + other.ClosestPoint(WorldCenter)) / 2f;
            return BoxesOverlap(this, other);
        }

        static bool BoxesOverlap(Collider a, Collider b)
        {
            Vector3[] ua = { a.transform.rotation * Vector3.right, a.transform.rotation * Vector3.up, a.transform.rotation * Vector3.forward };
            Vector3[] ub = { b.transform.rotation * Vector3.right, b.transform.rotation * Vector3.up, b.transform.rotation * Vector3.forward };
            Vector3 ha = a.Half, hb = b.Half, t = b.WorldCenter - a.WorldCenter;
            var axes = new List<Vector3>(ua.Concat(ub));
            foreach (Vector3 x in ua)
                foreach (Vector3 y in ub)
                {
                    Vector3 c = Vector3.Cross(x, y);
                    if (c.sqrMagnitude > 1E-08f) axes.Add(c.normalized);
                }
            foreach (Vector3 axis in axes)
            {
                float ra = ha.x * Mathf.Abs(Vector3.Dot(ua[0], axis)) + ha.y * Mathf.Abs(Vector3.Dot(ua[1], axis)) + ha.z * Mathf.Abs(Vector3.Dot(ua[2], axis));
                float rb = hb.x * Mathf.Abs(Vector3.Dot(ub[0], axis)) + hb.y * Mathf.Abs(Vector3.Dot(ub[1], axis)) + hb.z * Mathf.Abs(Vector3.Dot(ub[2], axis));
                if (Mathf.Abs(Vector3.Dot(t, axis)) > ra + rb) return false;
            }
            return true;
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
        /// <summary>
        /// With the default size of 1 the radius is 1, whereas Unity's default sphere radius is
        /// 0.5.
        /// </summary>
        internal override bool IsSphere => true; // size.x is the radius
    }

    /// <summary>
    /// The mesh is never read: it collides as a box of size, a unit cube unless set, whereas Unity
    /// uses the mesh's own shape.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        internal Collider _collider;
        internal Vector3 _point;

        public Transform transform => _collider?.transform;
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> _ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<Rigidbody, Vector3> _lastPositions = new Dictionary<Rigidbody, Vector3>();

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            _ignored.Add((collider1, collider2));
            _ignored.Add((collider2, collider1));
        }

        static List<Component> _components; // the scene's colliders and bodies, found again when objects come or go

        internal static void SceneChanged() => _components = null;

        static IEnumerable<T> Scene<T>() =>
            (_components ??= PlayerLoop.SceneObjects().SelectMany(go => go._components)
                .Where(c => c is Collider || c is Rigidbody).ToList()).OfType<T>();

        static List<Collider> Colliders() => Scene<Collider>().Where(c => c.Active).ToList();

        static bool Cast(Vector3 origin, Vector3 dir, out RaycastHit hit)
        {
            hit = default;
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders())
            {
                float t = c.Cast(origin, dir);
                if (t >= 0f && t < best)
                {
                    best = t;
                    hit = new RaycastHit { _collider = c, _point = origin + dir * t };
                }
            }
            return hit._collider != null;
        }

        /// <summary>
        /// Unity's default ray length is infinite. This stub stops the ray at 100000 times its
        /// direction.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
            Cast(ray.origin, ray.direction * 100000f, out hitInfo);

        public static bool Linecast(Vector3 start, Vector3 end) =>
            Cast(start, end - start, out RaycastHit hit) && (hit._point - start).magnitude <= (end - start).magnitude;

        // One fixed step: bodies move, then colliders that start or stop touching are told so.
        internal static void Step(float dt)
        {
            List<Rigidbody> bodies = Scene<Rigidbody>().Where(b => !b._destroyed && b.gameObject.activeInHierarchy).ToList();
            foreach (Rigidbody b in bodies)
            {
                _lastPositions[b] = b.transform.position;
                b.Integrate(dt);
            }

            List<Collider> colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            var contacts = new Dictionary<(Collider, Collider), Vector3>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.Body, rb = b.Body;
                    if ((ra == null && rb == null) || ra == rb || _ignored.Contains((a, b))) continue;
                    // Swept also reports a body that crossed a collider within the step. Unity's
                    // default discrete detection can let such a body pass with no message.
                    if (a.Overlaps(b, out Vector3 point) || Swept(ra, b, out point) || Swept(rb, a, out point))
                    {
                        now.Add((a, b));
                        contacts[(a, b)] = point;
                    }
                }
            }
            // Only Enter and Exit are sent, whereas Unity also sends OnCollisionStay each physics
            // step while a pair keeps touching.
            foreach (var pair in now)
                if (!_touching.Contains(pair)) Notify("OnCollisionEnter", pair.Item1, pair.Item2, contacts[pair]);
            foreach (var pair in _touching)
                if (!now.Contains(pair) && pair.Item1 && pair.Item2) Notify("OnCollisionExit", pair.Item1, pair.Item2, pair.Item1.WorldCenter);
            _touching = now;
            foreach (Rigidbody b in _lastPositions.Keys.Where(b => b._destroyed).ToList()) _lastPositions.Remove(b);
        }

        // A fast body that passed through a collider within this step touches it too.
        static bool Swept(Rigidbody body, Collider other, out Vector3 point)
        {
            point = Vector3.zero;
            if (body == null || !_lastPositions.TryGetValue(body, out Vector3 from)) return false;
            Vector3 move = body.transform.position - from;
            float t = move.sqrMagnitude > 1E-10f ? other.Cast(from, move) : -1f;
            if (t < 0f || t > 1f) return false;
            point = from + move * t;
            return true;
        }

        static void Notify(string message, Collider a, Collider b, Vector3 point)
        {
            Send(message, a, b, point);
            Send(message, b, a, point);
        }

        static void Send(string message, Collider self, Collider other, Vector3 point)
        {
            Rigidbody selfBody = self.Body, otherBody = other.Body;
            var collision = new Collision
            {
                collider = other,
                gameObject = otherBody != null ? otherBody.gameObject : other.gameObject,
                relativeVelocity = (otherBody != null ? otherBody.velocity : Vector3.zero) - (selfBody != null ? selfBody.velocity : Vector3.zero),
                contacts = new[] { new ContactPoint { point = point } }
            };
            var receivers = new List<GameObject> { self.gameObject };
            if (selfBody != null && selfBody.gameObject != self.gameObject) receivers.Add(selfBody.gameObject);
            // Disabled behaviours get no collision message here, whereas Unity sends collision
            // events to disabled MonoBehaviours too.
            foreach (GameObject go in receivers)
                foreach (MonoBehaviour m in go._components.OfType<MonoBehaviour>().ToList())
                    if (!m._destroyed && m.enabled) PlayerLoop.Send(m, message, collision);
        }

        internal static void Reset()
        {
            _components = null;
            _ignored.Clear();
            _touching.Clear();
            _lastPositions.Clear();
        }
    }
}
