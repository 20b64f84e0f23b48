// Stands in for UnityEngine.CharacterController: a capsule, handled as an upright box, moved by Move() against the other colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        private float m_Radius = 0.5f;
        private float m_Height = 2f;
        private Vector3 m_Center = Vector3.zero;

        [NonSerialized] private bool m_IsGrounded;
        [NonSerialized] private Vector3 m_Velocity;

        public float radius { get { return m_Radius; } set { m_Radius = value; ShapeChanged(); } }
        public float height { get { return m_Height; } set { m_Height = value; ShapeChanged(); } }
        public bool isGrounded { get { return m_IsGrounded; } }
        public Vector3 velocity { get { return m_Velocity; } }

        // The capsule's bounding box: radius*2 wide, height tall (at least the radius*2), world-aligned.
        internal override bool GetBox(out Obb box)
        {
            Vector3 position, scale;
            Quaternion rotation;
            Pose(out position, out rotation, out scale);
            float r = m_Radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.z));
            float h = Math.Max(m_Height * Math.Abs(scale.y) * 0.5f, r);
            box = new Obb(position + rotation * Vector3.Scale(m_Center, scale), Quaternion.identity, new Vector3(r, h, r));
            return true;
        }

        // Moves up, then sideways (sliding along what it meets), then down; stops at what is in the way
        // and sends OnControllerColliderHit for each collider met.
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy)
                return CollisionFlags.None;
            Obb box;
            GetBox(out box);
            // Like Unity's overlap recovery: a controller sunk into the ground under it (e.g. put with its
            // centre one block above the top block) is first lifted out, by at most half its height.
            Obb raised = box;
            raised.c.y += box.e.y;
            Vector3 down = Vector3.down * box.e.y;
            float t = float.MaxValue;
            Vector3 n = Vector3.zero;
            if (Physics.Sweep(PhysicsMotion.Candidates(new[] { raised }, transform, down), ref raised, down, false, ref t, ref n) != null
                && n.y > 0.5f && (1f - t) * box.e.y > 0.01f)
            {
                transform.position += Vector3.up * ((1f - t) * box.e.y);
                GetBox(out box);
            }
            List<PhysicsMotion.MoveHit> hits = new List<PhysicsMotion.MoveHit>();
            CollisionFlags flags;
            Obb[] boxes = { box };
            Vector3 offset = PhysicsMotion.Move(boxes, PhysicsMotion.Candidates(boxes, transform, motion), motion, hits, out flags);
            transform.position += offset;
            m_IsGrounded = (flags & CollisionFlags.Below) != 0;
            float dt = Time.deltaTime;
            m_Velocity = dt > 0f ? offset / dt : Vector3.zero;
            for (int i = 0; i < hits.Count; i++)
            {
                PhysicsMotion.MoveHit h = hits[i];
                ControllerColliderHit message = new ControllerColliderHit();
                message.m_Collider = h.collider;
                message.m_Normal = h.normal;
                message.m_MoveDirection = h.direction;
                gameObject.SendMessage("OnControllerColliderHit", message);
            }
            return flags;
        }
    }
}
