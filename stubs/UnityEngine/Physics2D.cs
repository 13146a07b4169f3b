// Stand-in for Unity's 2D physics (Rigidbody2D, BoxCollider2D, CircleCollider2D, Collision2D,
// Physics2D casts) and the 3D ray casts against BoxCollider that touch buttons use. Plain: colliders
// are axis-aligned and scaled by the transform, rotation ignored; each fixed step dynamic bodies get
// gravity and move, overlaps send trigger or collision messages to both sides, and a dynamic body is
// pushed out of a solid collider and loses its velocity into it; a sliding box has contact friction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float mass = 1f;
        public float gravityScale = 1f;
        public Vector2 velocity;
        public float angularVelocity;
        internal Vector2 force;
        internal Vector2? movePosition;
        internal float? moveRotation;

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }

        public void MovePosition(Vector2 position) => movePosition = position;
        public void MoveRotation(float angle) => moveRotation = angle;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal Vector2 Center => transform.position + Vector3.Scale(transform.lossyScale, offset);
        internal abstract Vector2 HalfExtents { get; }
        internal Vector2 Min => Center - HalfExtents;
        internal Vector2 Max => Center + HalfExtents;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 HalfExtents => new Vector2(Math.Abs(size.x * transform.lossyScale.x), Math.Abs(size.y * transform.lossyScale.y)) * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        internal override Vector2 HalfExtents => new Vector2(WorldRadius, WorldRadius);
    }

    public class Collision2D
    {
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public Vector2 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear()
        {
            gravity = new Vector2(0, -9.81f);
            contacts.Clear();
        }

        internal static void Forget(GameObject go) => contacts.RemoveWhere(c => c.Item1.gameObject == go || c.Item2.gameObject == go);

        static List<T> Live<T>() where T : Component =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToList();

        static bool IsDynamic(Rigidbody2D body) => body != null && body.bodyType == RigidbodyType2D.Dynamic;

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Live<Rigidbody2D>())
            {
                Transform t = body.transform;
                if (body.movePosition.HasValue) { t.position = new Vector3(body.movePosition.Value.x, body.movePosition.Value.y, t.position.z); body.movePosition = null; }
                if (body.moveRotation.HasValue) { t.rotation = Quaternion.Euler(0, 0, body.moveRotation.Value); body.moveRotation = null; }
                if (body.bodyType == RigidbodyType2D.Static) { body.velocity = Vector2.zero; continue; }
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    body.velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
                }
                body.force = Vector2.zero;
                t.position += (Vector3)(body.velocity * dt);
                // Contacts here never change angularVelocity, so a body turns only by a value set
                // on it or by MoveRotation; Unity's contacts and friction also apply torque.
                if (body.angularVelocity != 0) t.Rotate(new Vector3(0, 0, body.angularVelocity * dt));
            }

            List<Collider2D> colliders = Live<Collider2D>().Where(c => c.enabled).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D a, Collider2D b, Vector2 relative, bool enter)> messages = new List<(Collider2D, Collider2D, Vector2, bool)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Layers play no part in which pairs touch here; Unity also filters pairs
                    // through its layer collision matrix and Physics2D.IgnoreCollision.
                    if ((ra == null && rb == null) || ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !IsDynamic(ra) && !IsDynamic(rb)) continue;
                    if (!Overlap(a, b, out Vector2 normal, out float depth)) continue;
                    Vector2 relative = (ra?.velocity ?? Vector2.zero) - (rb?.velocity ?? Vector2.zero);
                    // The whole overlap depth is removed in this one step, while Unity's solver
                    // pushes overlapping bodies apart over several steps.
                    if (!trigger && depth > 0) Resolve(ra, rb, normal, depth, a is BoxCollider2D, b is BoxCollider2D);
                    now.Add((a, b));
                    messages.Add((a, b, relative, !contacts.Contains((a, b))));
                }
            }
            List<(Collider2D, Collider2D)> exits = contacts.Where(c => !now.Contains(c)).ToList();
            contacts = now;

            foreach (var m in messages)
            {
                string phase = m.enter ? "Enter" : "Stay";
                Deliver(m.a, m.b, m.relative, phase);
            }
            foreach (var (a, b) in exits)
            {
                if (a.gameObject.destroyed || b.gameObject.destroyed) continue;
                Deliver(a, b, Vector2.zero, "Exit");
            }
        }

        static void Deliver(Collider2D a, Collider2D b, Vector2 relative, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Send(a, "OnTrigger" + phase + "2D", b);
                Send(b, "OnTrigger" + phase + "2D", a);
            }
            else
            {
                Send(a, "OnCollision" + phase + "2D", new Collision2D { collider = b, otherCollider = a, relativeVelocity = relative });
                Send(b, "OnCollision" + phase + "2D", new Collision2D { collider = a, otherCollider = b, relativeVelocity = -relative });
            }
        }

        static void Send(Collider2D receiver, string message, object argument)
        {
            Engine.SendToObject(receiver.gameObject, message, argument);
            Rigidbody2D body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != receiver.gameObject) Engine.SendToObject(body.gameObject, message, argument);
        }

        /// <summary>The normal points from b to a; touching within a small margin counts.</summary>
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            const float margin = 0.005f;
            normal = Vector2.zero;
            depth = 0;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                Vector2 d = ca.Center - cb.Center;
                float reach = ca.WorldRadius + cb.WorldRadius;
                if (d.sqrMagnitude > (reach + margin) * (reach + margin)) return false;
                normal = d.magnitude > 1e-6f ? d.normalized : Vector2.up;
                depth = reach - d.magnitude;
                return true;
            }
            if (a is CircleCollider2D || b is CircleCollider2D)
            {
                bool circleIsA = a is CircleCollider2D;
                CircleCollider2D circle = (CircleCollider2D)(circleIsA ? a : b);
                Collider2D box = circleIsA ? b : a;
                if (!CircleBox(circle.Center, circle.WorldRadius, box.Min, box.Max, margin, out normal, out depth)) return false;
                if (!circleIsA) normal = -normal;
                return true;
            }
            Vector2 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
            float ox = Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x);
            float oy = Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y);
            if (ox < -margin || oy < -margin) return false;
            if (ox < oy) { depth = ox; normal = new Vector2(a.Center.x >= b.Center.x ? 1 : -1, 0); }
            else { depth = oy; normal = new Vector2(0, a.Center.y >= b.Center.y ? 1 : -1); }
            return true;
        }

        /// <summary>The normal points from the box to the circle.</summary>
        static bool CircleBox(Vector2 center, float radius, Vector2 min, Vector2 max, float margin, out Vector2 normal, out float depth)
        {
            Vector2 closest = new Vector2(Mathf.Clamp(center.x, min.x, max.x), Mathf.Clamp(center.y, min.y, max.y));
            Vector2 d = center - closest;
            float distance = d.magnitude;
            if (distance > 1e-6f)
            {
                normal = d / distance;
                depth = radius - distance;
                return distance <= radius + margin;
            }
            float[] faces = { center.x - min.x, max.x - center.x, center.y - min.y, max.y - center.y };
            int nearest = Array.IndexOf(faces, faces.Min());
            Vector2[] normals = { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, -1), new Vector2(0, 1) };
            normal = normals[nearest];
            depth = radius + faces[nearest];
            return true;
        }

        static void Resolve(Rigidbody2D ra, Rigidbody2D rb, Vector2 normal, float depth, bool boxA, bool boxB)
        {
            bool da = IsDynamic(ra), db = IsDynamic(rb);
            float shareA = da && db ? 0.5f : da ? 1f : 0f;
            if (da) ra.transform.position += (Vector3)(normal * depth * shareA);
            if (db) rb.transform.position -= (Vector3)(normal * depth * (1f - shareA));
            Vector2 va = ra?.velocity ?? Vector2.zero, vb = rb?.velocity ?? Vector2.zero;
            float closing = Dot(va - vb, normal);
            if (closing >= 0) return;
            if (da && db)
            {
                float j = -closing / (1f / ra.mass + 1f / rb.mass);
                ra.velocity += normal * (j / ra.mass);
                rb.velocity -= normal * (j / rb.mass);
            }
            else if (da) ra.velocity -= normal * Dot(va, normal) * (Dot(va, normal) < 0 ? 1 : 0);
            else rb.velocity -= normal * Dot(vb, normal) * (Dot(vb, normal) > 0 ? 1 : 0);
            if (da && boxA) Rub(ra, vb, normal, Dot(ra.velocity - va, normal));
            if (db && boxB) Rub(rb, va, normal, Dot(rb.velocity - vb, normal));
        }

        /// <summary>
        /// Contact friction of Unity's default material (0.4) for a sliding box: its speed along the
        /// contact, relative to the other body, drops by 0.4 of the push out of it. Circles roll on.
        /// </summary>
        static void Rub(Rigidbody2D body, Vector2 otherVelocity, Vector2 normal, float push)
        {
            Vector2 tangent = new Vector2(-normal.y, normal.x);
            float slide = Dot(body.velocity - otherVelocity, tangent);
            body.velocity -= tangent * (Math.Sign(slide) * Math.Min(Math.Abs(slide), 0.4f * Math.Abs(push)));
        }

        static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            CircleCastAll(origin, radius, direction, distance, layerMask).FirstOrDefault();

        /// <summary>Sweeps a circle against the enabled colliders, nearest hit first.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            direction = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Live<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t;
                // A box is widened by the radius into a square-cornered box, so near a corner the
                // sweep can report a hit up to radius times (√2 − 1) sooner than Unity's exact
                // rounded sweep; radius 1 gives about 0.41 units of early reach along the
                // diagonal.
                if (c is CircleCollider2D circle)
                {
                    if (!RayCircle(origin, direction, circle.Center, circle.WorldRadius + radius, out t)) continue;
                }
                else if (!RayBox(origin, direction, c.Min - new Vector2(radius, radius), c.Max + new Vector2(radius, radius), out t)) continue;
                if (t > distance) continue;
                Vector2 at = origin + direction * t;
                Vector2 point = c is CircleCollider2D cc
                    ? cc.Center + (at - cc.Center).normalized * cc.WorldRadius
                    : new Vector2(Mathf.Clamp(at.x, c.Min.x, c.Max.x), Mathf.Clamp(at.y, c.Min.y, c.Max.y));
                hits.Add(new RaycastHit2D { collider = c, point = point, normal = (at - point).normalized, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float r, out float t)
        {
            Vector2 m = o - c;
            float b = Dot(m, d), cc = Dot(m, m) - r * r;
            t = 0;
            if (cc <= 0) return true;
            float disc = b * b - cc;
            if (b > 0 || disc < 0) return false;
            t = -b - (float)Math.Sqrt(disc);
            return true;
        }

        static bool RayBox(Vector2 o, Vector2 d, Vector2 min, Vector2 max, out float t)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            t = 0;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(da) < 1e-9f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            t = tmin;
            return true;
        }
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Finds the enabled BoxColliders along the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (BoxCollider box in Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider>()))
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Vector3 s = box.transform.lossyScale;
                Vector3 center = box.transform.position + Vector3.Scale(s, box.center);
                Vector3 half = Vector3.Scale(s, box.size) * 0.5f;
                half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                    float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                    float c = axis == 0 ? center.x : axis == 1 ? center.y : center.z;
                    float h = axis == 0 ? half.x : axis == 1 ? half.y : half.z;
                    if (Math.Abs(d) < 1e-9f) { miss = o < c - h || o > c + h; continue; }
                    float t1 = (c - h - o) / d, t2 = (c + h - o) / d;
                    tmin = Math.Max(tmin, Math.Min(t1, t2));
                    tmax = Math.Min(tmax, Math.Max(t1, t2));
                    miss = tmin > tmax;
                }
                // A box the ray starts inside counts as a hit at distance 0 here, while Unity's
                // ray casts leave out colliders that enclose the origin.
                if (miss || tmax < 0 || tmin > maxDistance) continue;
                hits.Add(new RaycastHit { collider = box, distance = Math.Max(tmin, 0) });
            }
            // Unity leaves the order of RaycastAll results undefined; here they come nearest
            // first.
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
