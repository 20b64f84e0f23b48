// Stands in for the geometry inside Unity's physics engine: ray, box and triangle tests in world space.
using System;

namespace UnityEngine
{
    // A world-space box: centre, three unit axes and the half size along each.
    internal struct Obb
    {
        public Vector3 c;
        public Vector3 ax, ay, az;
        public Vector3 e;

        public Obb(Vector3 center, Quaternion rotation, Vector3 halfExtents)
        {
            c = center;
            ax = rotation * Vector3.right;
            ay = rotation * Vector3.up;
            az = rotation * Vector3.forward;
            e = halfExtents;
        }

        public Vector3 Axis(int i) { return i == 0 ? ax : (i == 1 ? ay : az); }

        public Vector3 Extent
        {
            get
            {
                return new Vector3(
                    Math.Abs(ax.x) * e.x + Math.Abs(ay.x) * e.y + Math.Abs(az.x) * e.z,
                    Math.Abs(ax.y) * e.x + Math.Abs(ay.y) * e.y + Math.Abs(az.y) * e.z,
                    Math.Abs(ax.z) * e.x + Math.Abs(ay.z) * e.y + Math.Abs(az.z) * e.z);
            }
        }

        public float Radius(Vector3 n)
        {
            return e.x * Math.Abs(Vector3.Dot(ax, n)) + e.y * Math.Abs(Vector3.Dot(ay, n)) + e.z * Math.Abs(Vector3.Dot(az, n));
        }

        public void Corners(Vector3[] p)
        {
            int k = 0;
            for (int i = -1; i <= 1; i += 2)
                for (int j = -1; j <= 1; j += 2)
                    for (int l = -1; l <= 1; l += 2)
                        p[k++] = c + ax * (e.x * i) + ay * (e.y * j) + az * (e.z * l);
        }
    }

    /// <summary>
    /// Only boxes are tested here, as rays, sweeps against triangles and sweeps against other
    /// boxes; Unity's physics also handles spheres, capsules and other collider shapes, and nothing
    /// here models them.
    /// </summary>
    internal static class PhysicsGeometry
    {
        // Overlaps shallower than this count as touching, not overlapping.
        public const float Eps = 1e-4f;

        public const int Never = -1, Overlapping = 0, Hit = 1;

        static readonly Vector3[] triPts = new Vector3[3];
        static readonly Vector3[] triFace = new Vector3[1];
        static readonly Vector3[] triEdges = new Vector3[3];
        static readonly Vector3[] boxPts = new Vector3[8];
        static readonly Vector3[] boxAxes = new Vector3[3];

        // Ray against an axis-aligned box; the entry and exit distances clipped to [0, max].
        public static bool RayAabb(Vector3 o, Vector3 d, Vector3 min, Vector3 max, float maxDist, out float t0, out float t1)
        {
            t0 = 0f;
            t1 = maxDist;
            for (int i = 0; i < 3; i++)
            {
                float di = d[i], oi = o[i];
                if (Math.Abs(di) < 1e-12f)
                {
                    if (oi < min[i] || oi > max[i])
                        return false;
                    continue;
                }
                float a = (min[i] - oi) / di, b = (max[i] - oi) / di;
                if (a > b) { float s = a; a = b; b = s; }
                if (a > t0) t0 = a;
                if (b < t1) t1 = b;
                if (t0 > t1)
                    return false;
            }
            return true;
        }

        // Ray against a box from outside; the normal is the face entered. A ray starting inside misses.
        public static bool RayObb(Vector3 o, Vector3 d, ref Obb box, float maxDist, out float t, out Vector3 n)
        {
            t = 0f;
            n = Vector3.zero;
            Vector3 p = o - box.c;
            float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = box.Axis(i);
                float pi = Vector3.Dot(p, axis), di = Vector3.Dot(d, axis), h = box.e[i];
                if (Math.Abs(di) < 1e-12f)
                {
                    if (pi < -h || pi > h)
                        return false;
                    continue;
                }
                float a = (-h - pi) / di, b = (h - pi) / di;
                Vector3 na = -axis;
                if (a > b) { float s = a; a = b; b = s; na = axis; }
                if (a > tIn) { tIn = a; n = na; }
                if (b < tOut) tOut = b;
                if (tIn > tOut)
                    return false;
            }
            if (tIn < 0f || tIn > maxDist)
                return false;
            t = tIn;
            return true;
        }

        // Two-sided ray/triangle test (Moller-Trumbore).
        public static bool RayTriangle(Vector3 o, Vector3 d, Vector3 v0, Vector3 v1, Vector3 v2, float maxDist, out float t)
        {
            t = 0f;
            Vector3 e1 = v1 - v0, e2 = v2 - v0;
            Vector3 p = Vector3.Cross(d, e2);
            float det = Vector3.Dot(e1, p);
            if (Math.Abs(det) < 1e-12f)
                return false;
            float inv = 1f / det;
            Vector3 s = o - v0;
            float u = Vector3.Dot(s, p) * inv;
            if (u < -1e-6f || u > 1f + 1e-6f)
                return false;
            Vector3 q = Vector3.Cross(s, e1);
            float v = Vector3.Dot(d, q) * inv;
            if (v < -1e-6f || u + v > 1f + 1e-6f)
                return false;
            t = Vector3.Dot(e2, q) * inv;
            return t >= 0f && t <= maxDist;
        }

        // Box a moving by d (over time 0..1) against a triangle: Never, Overlapping at the start, or Hit at t.
        public static int SweepTriangle(ref Obb a, Vector3 d, Vector3 v0, Vector3 v1, Vector3 v2, out float t, out Vector3 n)
        {
            triPts[0] = v0;
            triPts[1] = v1;
            triPts[2] = v2;
            triEdges[0] = v1 - v0;
            triEdges[1] = v2 - v1;
            triEdges[2] = v0 - v2;
            triFace[0] = Vector3.Cross(triEdges[0], triEdges[1]);
            return Sweep(ref a, d, triPts, 3, triFace, 1, triEdges, 3, out t, out n);
        }

        // Box a moving by d against box b.
        public static int SweepBox(ref Obb a, Vector3 d, ref Obb b, out float t, out Vector3 n)
        {
            b.Corners(boxPts);
            boxAxes[0] = b.ax;
            boxAxes[1] = b.ay;
            boxAxes[2] = b.az;
            return Sweep(ref a, d, boxPts, 8, boxAxes, 3, boxAxes, 3, out t, out n);
        }

        // Separating axes with intervals over time: the face normals of both shapes and the
        // crosses of their edges. n faces the moving box at the moment it enters.
        static int Sweep(ref Obb a, Vector3 d, Vector3[] pts, int np, Vector3[] faces, int nf, Vector3[] edges, int ne, out float t, out Vector3 n)
        {
            float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
            n = Vector3.zero;
            t = 0f;
            for (int i = 0; i < 3; i++)
                if (!Axis(a.Axis(i), ref a, d, pts, np, ref tIn, ref tOut, ref n))
                    return Never;
            for (int i = 0; i < nf; i++)
                if (!Axis(faces[i], ref a, d, pts, np, ref tIn, ref tOut, ref n))
                    return Never;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < ne; j++)
                    if (!Axis(Vector3.Cross(a.Axis(i), edges[j]), ref a, d, pts, np, ref tIn, ref tOut, ref n))
                        return Never;
            if (tIn < 0f)
                return tOut >= 0f ? Overlapping : Never;
            if (tIn > 1f)
                return Never;
            t = tIn;
            return Hit;
        }

        static bool Axis(Vector3 axis, ref Obb a, Vector3 d, Vector3[] pts, int np, ref float tIn, ref float tOut, ref Vector3 n)
        {
            float len2 = axis.sqrMagnitude;
            if (len2 < 1e-10f)
                return true;
            axis = axis / (float)Math.Sqrt(len2);
            float ac = Vector3.Dot(a.c, axis), ar = a.Radius(axis);
            float bmin = float.PositiveInfinity, bmax = float.NegativeInfinity;
            for (int i = 0; i < np; i++)
            {
                float p = Vector3.Dot(pts[i], axis);
                if (p < bmin) bmin = p;
                if (p > bmax) bmax = p;
            }
            float v = Vector3.Dot(d, axis);
            float lo = bmin + Eps - (ac + ar);
            float hi = bmax - Eps - (ac - ar);
            // Overlap along the axis at time s while lo < v*s < hi.
            if (Math.Abs(v) < 1e-9f)
                return lo < 0f && hi > 0f;
            float enter, exit;
            Vector3 normal;
            if (v > 0f) { enter = lo / v; exit = hi / v; normal = -axis; }
            else { enter = hi / v; exit = lo / v; normal = axis; }
            if (enter > tIn) { tIn = enter; n = normal; }
            if (exit < tOut) tOut = exit;
            return tIn < tOut;
        }
    }
}
