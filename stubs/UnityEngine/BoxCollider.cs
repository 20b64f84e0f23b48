// Stands in for UnityEngine.BoxCollider: a box given in the object's local space, moved, turned and scaled by its transform.
using System;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; ShapeChanged(); } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; ShapeChanged(); } }

        internal override bool GetBox(out Obb box)
        {
            Vector3 position, scale;
            Quaternion rotation;
            Pose(out position, out rotation, out scale);
            Vector3 half = Vector3.Scale(m_Size, scale) * 0.5f;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            box = new Obb(position + rotation * Vector3.Scale(m_Center, scale), rotation, half);
            return true;
        }
    }
}
