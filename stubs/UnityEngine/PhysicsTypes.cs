// Stands in for UnityEngine's physics result types and enums: RaycastHit, Collision, ControllerColliderHit, QueryTriggerInteraction, CollisionFlags, ForceMode.
namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    /// <summary>
    /// Unity also defines CollidedAbove and CollidedBelow alongside CollidedSides, and this stub
    /// lacks them.
    /// </summary>
    [System.Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4,
        CollidedSides = 1
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public struct RaycastHit
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;
        internal Rigidbody m_Body;

        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Body; } }

        // The body's transform when the collider belongs to a Rigidbody, else the collider's.
        public Transform transform
        {
            get
            {
                if (m_Body != null)
                    return m_Body.transform;
                return m_Collider != null ? m_Collider.transform : null;
            }
        }
    }

    public class Collision
    {
        internal Collider m_Collider;
        internal Rigidbody m_Body;

        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Body != null ? m_Body.transform : m_Collider.transform; } }
        public GameObject gameObject { get { return m_Body != null ? m_Body.gameObject : m_Collider.gameObject; } }
    }

    /// <summary>
    /// Only gameObject, normal and moveDirection are exposed here. Unity's ControllerColliderHit
    /// also gives collider, point, controller, rigidbody, transform and moveLength.
    /// </summary>
    public class ControllerColliderHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Normal;
        internal Vector3 m_MoveDirection;

        public GameObject gameObject { get { return m_Collider.gameObject; } }
        public Vector3 normal { get { return m_Normal; } }
        public Vector3 moveDirection { get { return m_MoveDirection; } }
    }
}
