// Stand-in for the Unity engine (UnityEngine): 2D colliders, raycast hits and collision data.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base 2D collider: a world shape from the transform, offset and the subclass's size.</summary>
    /// <summary>A surface's bounce, set by the host's prefabs (scene data).</summary>
    public class PhysicsMaterial2D : Object
    {
        /// <summary>
        /// Only bounciness exists here; Unity's PhysicsMaterial2D also has friction, which this
        /// stub's simulation replaces with a single fixed value.
        /// </summary>
        public float bounciness;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public Bounds bounds
        {
            get
            {
                Vector2 min, max;
                GetBox(out min, out max);
                Vector3 c = new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, transform.position.z);
                return new Bounds(c, new Vector3(max.x - min.x, max.y - min.y, 0f));
            }
        }

        internal Vector2 WorldCenter() { Vector2 s; return World(offset, out s); }

        /// <summary>A local point in world space (as TransformPoint, in the xy plane), and the absolute lossy scale.</summary>
        internal Vector2 World(Vector2 local, out Vector2 absScale)
        {
            float px = local.x, py = local.y, sx = 1f, sy = 1f;
            for (Transform t = transform; t != null; t = t.parent)
            {
                Vector3 ls = t.localScale;
                px *= ls.x; py *= ls.y; sx *= ls.x; sy *= ls.y;
                Quaternion q = t.localRotation;
                if (q.x != 0f || q.y != 0f || q.z != 0f)
                {
                    Vector3 r = q * new Vector3(px, py, 0f);
                    px = r.x; py = r.y;
                }
                Vector3 lp = t.localPosition;
                px += lp.x; py += lp.y;
            }
            absScale = new Vector2(Mathf.Abs(sx), Mathf.Abs(sy));
            return new Vector2(px, py);
        }

        /// <summary>World axis-aligned box of the shape.</summary>
        internal virtual void GetBox(out Vector2 min, out Vector2 max) { min = max = WorldCenter(); }

        /// <summary>Distance from a point to the shape (0 inside).</summary>
        internal virtual float Distance(Vector2 p)
        {
            Vector2 min, max;
            GetBox(out min, out max);
            float dx = Mathf.Max(Mathf.Max(min.x - p.x, 0f), p.x - max.x), dy = Mathf.Max(Mathf.Max(min.y - p.y, 0f), p.y - max.y);
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>Ray against the shape; a ray starting inside hits at 0 with the normal against the ray.</summary>
        internal virtual bool Cast(Vector2 o, Vector2 d, float maxDist, out float t, out Vector2 normal)
        {
            Vector2 min, max;
            GetBox(out min, out max);
            return RayBox(min, max, o, d, maxDist, out t, out normal);
        }

        internal static bool RayBox(Vector2 min, Vector2 max, Vector2 o, Vector2 d, float maxDist, out float t, out Vector2 normal)
        {
            t = 0f; normal = -d;
            if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y) return true;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector2 n = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float oo = axis == 0 ? o.x : o.y, dd = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Mathf.Abs(dd) < 1e-9f)
                {
                    if (oo < lo || oo > hi) return false;
                    continue;
                }
                float t1 = (lo - oo) / dd, t2 = (hi - oo) / dd;
                Vector2 n1 = axis == 0 ? new Vector2(-1f, 0f) : new Vector2(0f, -1f);
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; n1 = -n1; }
                if (t1 > tmin) { tmin = t1; n = n1; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin < 0f || tmin > maxDist) return false;
            t = tmin; normal = n;
            return true;
        }

        /// <summary>Whether two shapes overlap or lie within tolerance of each other.</summary>
        internal static bool Touch(Collider2D a, Collider2D b, float tol)
        {
            CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
            if (ca != null) return b.Distance(ca.WorldCenter()) <= ca.WorldRadius() + tol;
            if (cb != null) return a.Distance(cb.WorldCenter()) <= cb.WorldRadius() + tol;
            Vector2 amin, amax, bmin, bmax;
            a.GetBox(out amin, out amax);
            b.GetBox(out bmin, out bmax);
            return amin.x <= bmax.x + tol && bmin.x <= amax.x + tol && amin.y <= bmax.y + tol && bmin.y <= amax.y + tol;
        }
    }

    /// <summary>Axis-aligned box collider (rotation ignored for the shape).</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The box never turns with the transform's rotation, whereas Unity's BoxCollider2D rotates
        /// with the object.
        /// </summary>
        internal override void GetBox(out Vector2 min, out Vector2 max)
        {
            Vector2 s;
            Vector2 c = World(offset, out s);
            Vector2 half = new Vector2(size.x * s.x * 0.5f, size.y * s.y * 0.5f);
            min = c - half; max = c + half;
        }
    }

    /// <summary>Circle collider.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius() { Vector2 s; World(offset, out s); return radius * Mathf.Max(s.x, s.y); }

        internal override void GetBox(out Vector2 min, out Vector2 max)
        {
            float r = WorldRadius();
            Vector2 c = WorldCenter();
            min = c - new Vector2(r, r); max = c + new Vector2(r, r);
        }

        internal override float Distance(Vector2 p) { return Mathf.Max(0f, (p - WorldCenter()).magnitude - WorldRadius()); }

        internal override bool Cast(Vector2 o, Vector2 d, float maxDist, out float t, out Vector2 normal)
        {
            t = 0f; normal = -d;
            Vector2 c = WorldCenter(), m = o - c;
            float r = WorldRadius(), b = Vector2.Dot(m, d), cc = Vector2.Dot(m, m) - r * r;
            if (cc <= 0f) return true;
            if (b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            float hit = -b - Mathf.Sqrt(disc);
            if (hit > maxDist) return false;
            t = Mathf.Max(0f, hit);
            normal = (o + d * t - c).normalized;
            return true;
        }
    }

    /// <summary>Polygon collider, treated as the box around its points.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override void GetBox(out Vector2 min, out Vector2 max)
        {
            min = max = WorldCenter();
            for (int i = 0; i < points.Length; i++)
            {
                Vector2 s;
                Vector2 p = World(points[i] + offset, out s);
                if (i == 0) { min = max = p; continue; }
                min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y)); max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            }
        }
    }

    /// <summary>Result of a 2D cast; converts to true when something was hit.</summary>
    public struct RaycastHit2D
    {
        /// <summary>
        /// Only these three fields are filled; Unity's RaycastHit2D also reports point, fraction,
        /// centroid and rigidbody.
        /// </summary>
        public Collider2D collider;
        public Vector2 normal;
        public float distance;

        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    /// <summary>Details of a 2D collision, as seen from the receiving object.</summary>
    public class Collision2D
    {
        /// <summary>
        /// Unity's Collision2D also carries otherCollider, contacts and relativeVelocity; this stub
        /// gives only the other collider and its body.
        /// </summary>
        public Collider2D collider;
        public Rigidbody2D rigidbody;

        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }
}
