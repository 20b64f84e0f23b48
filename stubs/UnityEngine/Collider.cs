// Stands in for UnityEngine.Collider: the base of the shapes that physics queries and bodies meet.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        // Every collider made; destroyed ones are dropped at each physics step.
        internal static readonly List<Collider> all = new List<Collider>();

        private bool m_Enabled = true;
        private bool m_IsTrigger;

        // The world pose and the local values of the transform chain it was computed from.
        [NonSerialized] private Transform[] m_Chain;
        [NonSerialized] private Vector3[] m_ChainPosition, m_ChainScale;
        [NonSerialized] private Quaternion[] m_ChainRotation;
        [NonSerialized] private int m_ChainLength;
        [NonSerialized] private Vector3 m_Position, m_Scale;
        [NonSerialized] private Quaternion m_Rotation;
        // Bumped when the pose or the shape's own values change, to tell cached world data is stale.
        [NonSerialized] internal int poseVersion;
        [NonSerialized] internal int shapeVersion;
        [NonSerialized] private int m_AabbPose = -1, m_AabbShape = -1;
        [NonSerialized] private Vector3 m_AabbMin, m_AabbMax;
        // Broad-phase bookkeeping (PhysicsIndex).
        [NonSerialized] internal int indexedPose = -1, indexedShape = -1, stillFrames, mover = -1;
        [NonSerialized] internal bool inDynamic;

        public Collider()
        {
            all.Add(this);
            PhysicsIndex.Moved(this);
        }

        // The shape's own values changed.
        internal void ShapeChanged()
        {
            shapeVersion++;
            PhysicsIndex.Moved(this);
        }

        // Enabling counts as a change for the broad phase: a pooled chunk is moved, then its collider enabled.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                    PhysicsIndex.Moved(this);
                m_Enabled = value;
            }
        }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        // World-space axis-aligned bounds; empty when disabled or inactive, as Unity.
        public Bounds bounds
        {
            get
            {
                Vector3 min, max;
                if (!m_Enabled || !gameObject.activeInHierarchy || !WorldAabb(out min, out max))
                    return new Bounds(transform.position, Vector3.zero);
                Bounds b = new Bounds();
                b.SetMinMax(min, max);
                return b;
            }
        }

        // The nearest Rigidbody on this object or a parent.
        internal Rigidbody Body()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body != null)
                    return body;
            }
            return null;
        }

        // The transform's world position, rotation and lossy scale, recomputed only when a local value
        // along the parent chain has changed (poseVersion is bumped then).
        internal void Pose(out Vector3 position, out Quaternion rotation, out Vector3 scale)
        {
            if (Stale())
            {
                Transform t = transform;
                m_Position = t.position;
                m_Rotation = t.rotation;
                m_Scale = Quaternion.Inverse(m_Rotation) * (t.TransformPoint(Vector3.one) - m_Position);
                Snapshot();
                poseVersion++;
            }
            position = m_Position;
            rotation = m_Rotation;
            scale = m_Scale;
        }

        bool Stale()
        {
            if (m_Chain == null)
                return true;
            int i = 0;
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.m_Parent, i++)
            {
                if (i >= m_ChainLength || !ReferenceEquals(m_Chain[i], t) || !Same(ref t.m_LocalPosition, ref m_ChainPosition[i])
                    || !Same(ref t.m_LocalRotation, ref m_ChainRotation[i]) || !Same(ref t.m_LocalScale, ref m_ChainScale[i]))
                    return true;
            }
            return i != m_ChainLength;
        }

        void Snapshot()
        {
            int n = 0;
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.parent)
                n++;
            if (m_Chain == null || m_Chain.Length < n)
            {
                m_Chain = new Transform[n];
                m_ChainPosition = new Vector3[n];
                m_ChainRotation = new Quaternion[n];
                m_ChainScale = new Vector3[n];
            }
            m_ChainLength = n;
            int i = 0;
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.parent, i++)
            {
                m_Chain[i] = t;
                m_ChainPosition[i] = t.localPosition;
                m_ChainRotation[i] = t.localRotation;
                m_ChainScale[i] = t.localScale;
            }
        }

        static bool Same(ref Vector3 a, ref Vector3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        static bool Same(ref Quaternion a, ref Quaternion b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w;
        }

        // Box-shaped colliders give their world box; meshes don't.
        internal virtual bool GetBox(out Obb box)
        {
            box = default(Obb);
            return false;
        }

        // World bounds of the shape, cached until the pose or shape changes.
        internal virtual bool WorldAabb(out Vector3 min, out Vector3 max)
        {
            Vector3 p, s;
            Quaternion r;
            Pose(out p, out r, out s);
            if (m_AabbPose != poseVersion || m_AabbShape != shapeVersion)
            {
                Obb box;
                if (!GetBox(out box))
                {
                    min = max = Vector3.zero;
                    return false;
                }
                Vector3 ext = box.Extent;
                m_AabbMin = box.c - ext;
                m_AabbMax = box.c + ext;
                m_AabbPose = poseVersion;
                m_AabbShape = shapeVersion;
            }
            min = m_AabbMin;
            max = m_AabbMax;
            return true;
        }

        // Nearest hit of a ray (unit direction) within maxDist.
        internal virtual bool RaycastShape(Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 n)
        {
            Obb box;
            if (!GetBox(out box))
            {
                t = 0f;
                n = Vector3.zero;
                return false;
            }
            return PhysicsGeometry.RayObb(o, d, ref box, maxDist, out t, out n);
        }

        // Box a moving by d: updates t (fraction of d) and n when it meets this shape before t.
        // With blockOverlap, a shape already overlapped blocks motion towards it at t = 0.
        internal virtual bool SweepShape(ref Obb a, Vector3 d, bool blockOverlap, ref float t, ref Vector3 n)
        {
            Obb b;
            if (!GetBox(out b))
                return false;
            float s;
            Vector3 m;
            int r = PhysicsGeometry.SweepBox(ref a, d, ref b, out s, out m);
            if (r == PhysicsGeometry.Overlapping && blockOverlap)
            {
                m = OutOfBox(ref b, a.c);
                if (Vector3.Dot(d, m) < 0f)
                {
                    s = 0f;
                    r = PhysicsGeometry.Hit;
                }
            }
            if (r != PhysicsGeometry.Hit || s >= t)
                return false;
            t = s;
            n = m;
            return true;
        }

        internal virtual bool OverlapShape(ref Obb a)
        {
            Obb b;
            if (!GetBox(out b))
                return false;
            float s;
            Vector3 m;
            return PhysicsGeometry.SweepBox(ref a, Vector3.zero, ref b, out s, out m) == PhysicsGeometry.Overlapping;
        }

        // The face direction of box b that p lies furthest out along.
        static Vector3 OutOfBox(ref Obb b, Vector3 p)
        {
            Vector3 d = p - b.c, best = b.ay;
            float bestRatio = float.NegativeInfinity;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = b.Axis(i);
                float s = Vector3.Dot(d, axis), ratio = Math.Abs(s) / Math.Max(b.e[i], 1e-6f);
                if (ratio > bestRatio)
                {
                    bestRatio = ratio;
                    best = s >= 0f ? axis : -axis;
                }
            }
            return best;
        }
    }
}
