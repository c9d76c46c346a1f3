// Headless stand-in for the Unity engine (4.6 API shape): 2D colliders as boxes and circles, triggers, gravity on bodies, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 WorldCenter
        {
            get
            {
                Vector3 p = transform.position, s = transform.lossyScale;
                return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            }
        }

        // Half size of the box; for a circle its radius on both axes.
        internal virtual Vector2 Half { get { return Vector2.zero; } }
        internal virtual bool Round { get { return false; } }

        public bool OverlapPoint(Vector2 point)
        {
            Vector2 c = WorldCenter, h = Half;
            if (Round)
            {
                return (point - c).sqrMagnitude <= h.x * h.x;
            }
            // Rotation is ignored in this stub, so a box stays axis-aligned and the offset is not
            // turned, unlike Unity, where a collider rotates with its transform.
            return Math.Abs(point.x - c.x) <= h.x && Math.Abs(point.y - c.y) <= h.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                return new Vector2(r, r);
            }
        }

        internal override bool Round { get { return true; } }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
    }

    /// <summary>
    /// Unlike Unity's RaycastHit2D, this one carries no normal or fraction of the ray.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static Dictionary<long, Collider2D[]> touching = new Dictionary<long, Collider2D[]>();

        static List<Collider2D> LiveColliders()
        {
            var list = new List<Collider2D>();
            foreach (Object o in Engine.LiveObjects(typeof(Collider2D)))
            {
                if (((Collider2D)o).enabledFlag)
                {
                    list.Add((Collider2D)o);
                }
            }
            return list;
        }

        static bool Overlap(Collider2D a, Vector2 ca, Vector2 ha, Collider2D b, Vector2 cb, Vector2 hb)
        {
            if (a.Round && b.Round)
            {
                return (ca - cb).sqrMagnitude < (ha.x + hb.x) * (ha.x + hb.x);
            }
            if (a.Round || b.Round)
            {
                Vector2 cc = a.Round ? ca : cb, bc = a.Round ? cb : ca, bh = a.Round ? hb : ha;
                float r = a.Round ? ha.x : hb.x;
                var nearest = new Vector2(Mathf.Clamp(cc.x, bc.x - bh.x, bc.x + bh.x), Mathf.Clamp(cc.y, bc.y - bh.y, bc.y + bh.y));
                return (cc - nearest).sqrMagnitude < r * r;
            }
            return Math.Abs(ca.x - cb.x) < ha.x + hb.x && Math.Abs(ca.y - cb.y) < ha.y + hb.y;
        }

        // One fixed step: bodies fall under gravity, then trigger pairs (one a trigger, one with a body) get Enter/Stay/Exit.
        internal static void Simulate(float dt)
        {
            // Bodies here only move by gravity and their velocity, and collisions are never
            // resolved, so a body passes through solid colliders, unlike Unity, where non-trigger
            // colliders with a body collide.
            foreach (Object o in Engine.LiveObjects(typeof(Rigidbody2D)))
            {
                var body = (Rigidbody2D)o;
                body.velocity += gravity * body.gravityScale * dt;
                Transform t = body.transform;
                Vector3 p = t.position;
                t.position = new Vector3(p.x + body.velocity.x * dt, p.y + body.velocity.y * dt, p.z);
            }
            List<Collider2D> cols = LiveColliders();
            int n = cols.Count;
            var bodies = new Rigidbody2D[n];
            var centers = new Vector2[n];
            var halves = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                bodies[i] = cols[i].GetComponentInParent<Rigidbody2D>();
                centers[i] = cols[i].WorldCenter;
                halves[i] = cols[i].Half;
            }
            var now = new Dictionary<long, Collider2D[]>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Only trigger pairs are reported here: two solid colliders never get
                    // OnCollisionEnter2D, OnCollisionStay2D or OnCollisionExit2D in this stub,
                    // unlike Unity, which sends these collision messages.
                    if ((!a.isTrigger && !b.isTrigger) || a.go == b.go || (bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j])
                    {
                        continue;
                    }
                    if (Overlap(a, centers[i], halves[i], b, centers[j], halves[j]))
                    {
                        now[Math.Min(a.id, b.id) * 0x100000000L + Math.Max(a.id, b.id)] = new[] { a, b };
                    }
                }
            }
            Dictionary<long, Collider2D[]> before = touching;
            touching = now;
            foreach (var pair in now)
            {
                Notify(pair.Value, before.ContainsKey(pair.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var pair in before)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    Notify(pair.Value, "OnTriggerExit2D");
                }
            }
        }

        static void Notify(Collider2D[] pair, string message)
        {
            for (int k = 0; k < 2; k++)
            {
                Collider2D self = pair[k], other = pair[1 - k];
                if (!self.destroyed && !other.destroyed && self.go.activeInHierarchy)
                {
                    Messages.SendToAll(self.go, message, other);
                }
            }
        }

        // The nearest (lowest z) collider at the point, or null.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D best = null;
            foreach (Collider2D c in LiveColliders())
            {
                if (c.OverlapPoint(point) && (best == null || c.transform.position.z < best.transform.position.z))
                {
                    best = c;
                }
            }
            return best;
        }

        // OnMouseDown to the nearest (lowest z) collider under the pointer.
        internal static void MouseDown(Vector3 screenPosition)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            Collider2D best = OverlapPoint(cam.ScreenToWorldPoint(screenPosition));
            if (best != null)
            {
                foreach (Component c in best.go.components.ToArray())
                {
                    if (c is MonoBehaviour && !c.destroyed)
                    {
                        Messages.CallMessage((MonoBehaviour)c, "OnMouseDown");
                    }
                }
            }
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity); }

        // Hits of every collider the ray crosses (or starts in), nearest first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in LiveColliders())
            {
                float t = Cross(c, origin, d);
                if (t >= 0f && t <= distance)
                {
                    hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, distance = t });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // Distance along the ray to the collider, or -1.
        static float Cross(Collider2D c, Vector2 o, Vector2 d)
        {
            Vector2 center = c.WorldCenter, h = c.Half;
            if (c.Round)
            {
                Vector2 m = o - center;
                float b = m.x * d.x + m.y * d.y, cc = m.sqrMagnitude - h.x * h.x;
                if (cc <= 0f)
                {
                    return 0f;
                }
                float disc = b * b - cc;
                return b > 0f || disc < 0f ? -1f : -b - (float)Math.Sqrt(disc);
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y }, ds = { d.x, d.y }, lo = { center.x - h.x, center.y - h.y }, hi = { center.x + h.x, center.y + h.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < lo[i] || os[i] > hi[i])
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmax < Math.Max(tmin, 0f) ? -1f : Math.Max(tmin, 0f);
        }
    }
}
