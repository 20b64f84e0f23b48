// Stands in for UnityEngine.Rigidbody: velocity, gravity, drag and forces, moved each physics step against the other colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();

        private Vector3 m_Velocity;
        private float m_Drag;
        private float m_Mass = 1f;
        private bool m_UseGravity = true;
        private bool m_IsKinematic;
        private bool m_FreezeRotation;

        // Moves made through position since the last step, swept at the next step.
        [NonSerialized] internal Vector3 pendingMove;
        // Acceleration from Force/Acceleration forces, applied at the next step.
        [NonSerialized] internal Vector3 pendingAcceleration;

        public Rigidbody()
        {
            all.Add(this);
        }

        public Vector3 position
        {
            get { return transform.position; }
            set
            {
                // Unity moves the body without checking for collisions; this stub moves the
                // transform at once and, unless the body is kinematic, also queues the move to be
                // swept at the next step.
                Transform t = transform;
                if (!m_IsKinematic)
                    pendingMove += value - t.position;
                t.position = value;
            }
        }

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool freezeRotation { get { return m_FreezeRotation; } set { m_FreezeRotation = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
                return;
            // Mass stays at 1 in this stub, because nothing here can set it, unlike Unity's
            // settable mass.
            float m = m_Mass > 0f ? m_Mass : 1f;
            switch (mode)
            {
                case ForceMode.Impulse: m_Velocity += force / m; break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                default: pendingAcceleration += force / m; break;
            }
        }

        // Sweeps the body's box colliders along direction; the first collider met (not one of its own).
        public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            if (d == Vector3.zero || !(maxDistance >= 0f) || !gameObject.activeInHierarchy)
                return false;
            float dist = Math.Min(maxDistance, 100000f);
            List<Obb> boxes = Boxes();
            float t = float.MaxValue;
            Vector3 n = Vector3.zero;
            Collider hit = null;
            int hitBox = 0;
            for (int i = 0; i < boxes.Count; i++)
            {
                Obb box = boxes[i];
                List<Collider> candidates = Physics.Gather(ref box, d * dist, 0f, -1, queryTriggerInteraction, transform);
                Collider c = Physics.Sweep(candidates, ref box, d * dist, false, ref t, ref n);
                if (c != null)
                {
                    hit = c;
                    hitBox = i;
                }
            }
            if (hit == null)
                return false;
            Obb b = boxes[hitBox];
            hitInfo = Physics.MakeHit(hit, b.c + d * (t * dist) - n * b.Radius(n), n, t * dist);
            return true;
        }

        // The boxes of the enabled, solid colliders that belong to this body.
        internal List<Obb> Boxes()
        {
            List<Obb> boxes = new List<Obb>();
            Collider[] colliders = GetComponentsInChildren<Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                Collider c = colliders[i];
                Obb box;
                if (c.enabled && !c.isTrigger && !(c is CharacterController) && c.gameObject.activeInHierarchy && c.Body() == this && c.GetBox(out box))
                    boxes.Add(box);
            }
            return boxes;
        }
    }
}
