// Stands in for the broad phase of Unity's physics engine: finds the colliders whose bounds meet a region without reading every transform.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsIndex
    {
        // Frames a collider must keep still before it is looked up by its stored bounds.
        const int StillFrames = 10;

        static Collider[] s_Static = new Collider[0];
        static Vector3[] s_Min = new Vector3[0];
        static Vector3[] s_Max = new Vector3[0];
        static int s_Count;
        // New, changed, moving and body/controller colliders: their bounds are read at each query.
        static readonly List<Collider> s_Dynamic = new List<Collider>();

        internal static void Moved(Collider c)
        {
            c.stillFrames = 0;
            c.mover = -1;
            if (!c.inDynamic)
            {
                c.inDynamic = true;
                s_Dynamic.Add(c);
            }
        }

        // Once a frame: re-reads every collider's pose and sorts them into still and moving ones.
        internal static void Update()
        {
            List<Collider> all = Collider.all;
            all.RemoveAll(c => c.m_Destroyed);
            s_Dynamic.Clear();
            if (s_Static.Length < all.Count)
            {
                s_Static = new Collider[all.Count * 2];
                s_Min = new Vector3[all.Count * 2];
                s_Max = new Vector3[all.Count * 2];
            }
            System.Array.Clear(s_Static, 0, s_Count);
            s_Count = 0;
            for (int i = 0; i < all.Count; i++)
            {
                Collider c = all[i];
                Vector3 min, max;
                bool shaped = c.WorldAabb(out min, out max);
                if (c.poseVersion != c.indexedPose || c.shapeVersion != c.indexedShape)
                {
                    c.indexedPose = c.poseVersion;
                    c.indexedShape = c.shapeVersion;
                    c.stillFrames = 0;
                    c.mover = -1;
                }
                else if (c.stillFrames < StillFrames)
                    c.stillFrames++;
                c.inDynamic = false;
                if (!shaped)
                    continue;
                if (c.stillFrames >= StillFrames && c.mover == -1)
                    c.mover = c.Body() != null || c.GetComponentInParent<CharacterController>() != null ? 1 : 0;
                if (c.stillFrames < StillFrames || c.mover == 1)
                {
                    c.inDynamic = true;
                    s_Dynamic.Add(c);
                    continue;
                }
                s_Static[s_Count] = c;
                s_Min[s_Count] = min;
                s_Max[s_Count] = max;
                s_Count++;
            }
        }

        // Colliders that may meet the box lo..hi (destroyed, disabled and inactive ones included).
        internal static List<Collider> Near(Vector3 lo, Vector3 hi)
        {
            List<Collider> found = new List<Collider>(s_Dynamic.Count + 16);
            for (int i = 0; i < s_Count; i++)
            {
                Vector3 min = s_Min[i], max = s_Max[i];
                if (min.x <= hi.x && max.x >= lo.x && min.y <= hi.y && max.y >= lo.y && min.z <= hi.z && max.z >= lo.z)
                    found.Add(s_Static[i]);
            }
            found.AddRange(s_Dynamic);
            return found;
        }
    }
}
