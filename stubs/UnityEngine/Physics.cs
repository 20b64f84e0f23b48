// Stands in for UnityEngine.Physics: gravity and the ray, sphere and box queries, answered from the colliders present.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // All layers but Ignore Raycast, as Unity's default.
        private const int DefaultLayers = ~(1 << 2);
        private const float MaxSweep = 100000f;

        private static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        // Nearest hit along the ray; colliders that contain the origin are not hit, mesh triangles are two-sided.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            float len = direction.magnitude;
            if (len < 1e-8f || !(maxDistance >= 0f))
                return false;
            Vector3 d = direction / len;
            float best = maxDistance;
            Collider bestCollider = null;
            Vector3 bestNormal = Vector3.zero;
            // The candidate search box ends at most 100000 units along the ray, so colliders lying
            // wholly beyond that may be missed even with a larger maxDistance, unlike Unity, whose
            // rays reach the full maxDistance.
            Vector3 end = origin + d * Math.Min(maxDistance, MaxSweep);
            List<Collider> near = PhysicsIndex.Near(Vector3.Min(origin, end), Vector3.Max(origin, end));
            for (int i = 0; i < near.Count; i++)
            {
                Collider c = near[i];
                if (!Accept(c, layerMask, queryTriggerInteraction))
                    continue;
                Vector3 min, max;
                float t0, t1, t;
                Vector3 n;
                if (!c.WorldAabb(out min, out max) || !PhysicsGeometry.RayAabb(origin, d, min, max, best, out t0, out t1))
                    continue;
                if (c.RaycastShape(origin, d, best, out t, out n) && (bestCollider == null || t < best))
                {
                    best = t;
                    bestCollider = c;
                    bestNormal = n;
                }
            }
            if (bestCollider == null)
                return false;
            hitInfo = MakeHit(bestCollider, origin + d * best, bestNormal, best);
            return true;
        }

        // The sphere is swept as a cube of the same radius.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            if (d == Vector3.zero || !(maxDistance >= 0f))
                return false;
            // Sweeps stop at 100000 units even when maxDistance is the default infinity, whereas
            // Unity's casts reach any distance; the reported distance is t times this, so t = 0.25
            // with maxDistance 40 gives 10.
            float dist = Math.Min(maxDistance, MaxSweep);
            // A cube of half-size radius reaches radius times √3 at its corners. With radius 1, a
            // collider edge 1.5 units off the path diagonally is hit here, though Unity's sphere
            // of radius 1 would pass it.
            Obb box = new Obb(origin, Quaternion.identity, new Vector3(radius, radius, radius));
            float t = float.MaxValue;
            Vector3 n = Vector3.zero;
            List<Collider> candidates = Gather(ref box, d * dist, 0f, layerMask, queryTriggerInteraction, null);
            Collider c = Sweep(candidates, ref box, d * dist, false, ref t, ref n);
            if (c == null)
                return false;
            hitInfo = MakeHit(c, origin + d * (t * dist) - n * radius, n, t * dist);
            return true;
        }

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Overlap(center, halfExtents, orientation, layermask, queryTriggerInteraction, null);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            List<Collider> found = new List<Collider>();
            Overlap(center, halfExtents, orientation, layerMask, queryTriggerInteraction, found);
            return found.ToArray();
        }

        static bool Overlap(Vector3 center, Vector3 halfExtents, Quaternion orientation, int mask, QueryTriggerInteraction q, List<Collider> found)
        {
            Vector3 h = new Vector3(Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z));
            Obb box = new Obb(center, orientation, h);
            Vector3 ext = box.Extent;
            List<Collider> near = PhysicsIndex.Near(center - ext, center + ext);
            for (int i = 0; i < near.Count; i++)
            {
                Collider c = near[i];
                if (!Accept(c, mask, q) || !Overlaps(ref box, c))
                    continue;
                if (found == null)
                    return true;
                found.Add(c);
            }
            return found != null && found.Count > 0;
        }

        internal static RaycastHit MakeHit(Collider c, Vector3 point, Vector3 normal, float distance)
        {
            RaycastHit hit = default(RaycastHit);
            hit.m_Collider = c;
            hit.m_Body = c.Body();
            hit.m_Point = point;
            hit.m_Normal = normal;
            hit.m_Distance = distance;
            return hit;
        }

        // Not destroyed, enabled, on an active object, in the mask, and not a trigger when triggers are ignored.
        internal static bool Accept(Collider c, int mask, QueryTriggerInteraction q)
        {
            GameObject g = c.m_GameObject;
            // QueryTriggerInteraction.UseGlobal always hits triggers here, while Unity's UseGlobal
            // follows the Physics.queriesHitTriggers setting.
            return !c.m_Destroyed && c.enabled && ((1 << g.layer) & mask) != 0 && g.m_ActiveInHierarchy
                && !(c.isTrigger && q == QueryTriggerInteraction.Ignore);
        }

        internal static bool Overlaps(ref Obb box, Collider c)
        {
            Vector3 min, max, ext = box.Extent;
            if (!c.WorldAabb(out min, out max) || !Touch(box.c - ext, box.c + ext, min, max))
                return false;
            return c.OverlapShape(ref box);
        }

        // True when t lies under root (or is root).
        internal static bool Under(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
                if ((object)t == root)
                    return true;
            return false;
        }

        // The colliders that may meet box moving by d, skipping those under ignore.
        internal static List<Collider> Gather(ref Obb box, Vector3 d, float margin, int mask, QueryTriggerInteraction q, Transform ignore)
        {
            Vector3 ext = box.Extent + new Vector3(margin, margin, margin);
            Vector3 lo = Vector3.Min(box.c - ext, box.c - ext + d), hi = Vector3.Max(box.c + ext, box.c + ext + d);
            List<Collider> found = new List<Collider>();
            List<Collider> near = PhysicsIndex.Near(lo, hi);
            for (int i = 0; i < near.Count; i++)
            {
                Collider c = near[i];
                if (!Accept(c, mask, q))
                    continue;
                Vector3 min, max;
                if (!c.WorldAabb(out min, out max) || !Touch(lo, hi, min, max))
                    continue;
                if (ignore == null || !Under(c.transform, ignore))
                    found.Add(c);
            }
            return found;
        }

        // The first of the candidates met by box moving by d (t: fraction of d, n: its surface normal).
        internal static Collider Sweep(List<Collider> candidates, ref Obb box, Vector3 d, bool blockOverlap, ref float t, ref Vector3 n)
        {
            Vector3 ext = box.Extent;
            Vector3 lo = Vector3.Min(box.c - ext, box.c - ext + d), hi = Vector3.Max(box.c + ext, box.c + ext + d);
            Collider hit = null;
            for (int i = 0; i < candidates.Count; i++)
            {
                Collider c = candidates[i];
                Vector3 min, max;
                if (c.WorldAabb(out min, out max) && Touch(lo, hi, min, max) && c.SweepShape(ref box, d, blockOverlap, ref t, ref n))
                    hit = c;
            }
            return hit;
        }

        static bool Touch(Vector3 alo, Vector3 ahi, Vector3 blo, Vector3 bhi)
        {
            return alo.x <= bhi.x && ahi.x >= blo.x && alo.y <= bhi.y && ahi.y >= blo.y && alo.z <= bhi.z && ahi.z >= blo.z;
        }
    }
}
