using UnityEngine;

namespace SolvoTix.Mobile
{
    /// <summary>
    /// Ovladani hrace z prvni osoby: a CharacterController moved by the movement axes, with jump,
    /// gravity, fly mode, footsteps and head bob; the view turns through <see cref="CMouseLook"/>
    /// from the touches read by <see cref="CTouchController"/>.
    /// <para>The subclass moves the controller in its FixedUpdate with GetInput, ProgressStepCycle and
    /// UpdateCameraPosition, and passes its collisions to ProcessColliderHit.</para>
    /// </summary>
    public class CFirstPersonController : MonoBehaviour
    {
        #region Settings

        [Tooltip("Rychlost chuze")]
        [SerializeField] private float m_WalkSpeed = 5f;
        [Tooltip("Rychlost vyskoku")]
        [SerializeField] protected float m_JumpSpeed = 10f;
        [Tooltip("Sila pritlaceni k zemi pri chuzi")]
        [SerializeField] protected float m_StickToGroundForce = 10f;
        [Tooltip("Nasobek gravitace")]
        [SerializeField] private float gravityMultiplier = 2f;
        [Tooltip("Otaceni pohledu")]
        [SerializeField] public CMouseLook m_MouseLook = new CMouseLook();
        [Tooltip("Cteni dotyku")]
        [SerializeField] public CTouchController touchController = new CTouchController();
        [Tooltip("Houpani kamery pri chuzi")]
        [SerializeField] private bool m_UseHeadBob = true;
        [Tooltip("Vyska houpani kamery pri chuzi")]
        [SerializeField] private float m_HeadBobAmount = 0.05f;
        [Tooltip("Propadnuti kamery pri dopadu")]
        [SerializeField] private CLerpControlledBob m_JumpBob = new CLerpControlledBob { BobDuration = 0.2f, BobAmount = 0.1f };
        [Tooltip("Delka kroku")]
        [SerializeField] private float m_StepInterval = 5f;
        [Tooltip("Zvuky kroku")]
        [SerializeField] private AudioClip[] m_FootstepSounds;
        [Tooltip("Zvuk vyskoku")]
        [SerializeField] private AudioClip m_JumpSound;
        [Tooltip("HUD bolesti, jeho otres se pricita k pohledu")]
        [SerializeField] private CPainHUD painHud;

        #endregion

        #region State

        protected CharacterController m_CharacterController;
        protected Camera m_Camera;
        /// <summary>
        /// Movement input of the last GetInput, x sideways and y forward, at most length 1.
        /// </summary>
        protected Vector2 m_Input;
        protected Vector3 m_MoveDir = Vector3.zero;
        protected CollisionFlags m_CollisionFlags;
        /// <summary>
        /// Set by the jump input; the subclass consumes it.
        /// </summary>
        protected bool m_Jump;
        /// <summary>
        /// Turns into m_Jump in the next Update (auto-jump).
        /// </summary>
        protected bool m_JumpNext;
        protected bool m_Jumping;
        protected bool m_FlyMode;
        protected float m_GravityMultiplier;
        /// <summary>
        /// The gravity multiplier the subclass restores: 0 in fly mode, else the set one.
        /// </summary>
        protected float origGravityMultiplier;

        private bool m_PreviouslyGrounded;
        private Vector3 m_OriginalCameraPosition;
        private float m_StepCycle;
        private float m_NextStep;
        private AudioSource m_AudioSource;

        #endregion

        /// <summary>
        /// Needs the main camera, which is the child that the look pitches.
        /// </summary>
        protected void Awake()
        {
            m_CharacterController = GetComponent<CharacterController>();
            m_AudioSource = GetComponent<AudioSource>();
            m_Camera = Camera.main;
            m_OriginalCameraPosition = m_Camera.transform.localPosition;
            m_StepCycle = 0f;
            m_NextStep = m_StepInterval / 2f;
            m_Jumping = false;
            // A fly mode switched on before Awake stays on.
            TurnFlyMode(m_FlyMode);

            touchController.Init();
            m_MouseLook.Init(transform, m_Camera.transform, touchController, painHud);
        }

        /// <summary>
        /// Reads the touches and turns the view each frame, and keeps the jump input until the
        /// subclass's FixedUpdate uses it.
        /// </summary>
        private void Update()
        {
            touchController.Update();
            m_MouseLook.LookRotation();

            if (m_JumpNext)
            {
                m_Jump = true;
                m_JumpNext = false;
            }
            if (Input.GetKeyDown(KeyCode.Space))
                m_Jump = true;

            // Landing: the camera dips once and the fall speed is dropped.
            if (!m_PreviouslyGrounded && m_CharacterController.isGrounded)
            {
                StartCoroutine(m_JumpBob.DoBobCycle());
                m_MoveDir.y = 0f;
                m_Jumping = false;
            }
            // Walking off an edge starts the fall from rest.
            if (!m_CharacterController.isGrounded && !m_Jumping && m_PreviouslyGrounded)
                m_MoveDir.y = 0f;

            m_PreviouslyGrounded = m_CharacterController.isGrounded;
        }

        /// <summary>
        /// Zapne nebo vypne letani; flying has no gravity.
        /// </summary>
        public void TurnFlyMode(bool pOn)
        {
            m_FlyMode = pOn;
            origGravityMultiplier = pOn ? 0f : gravityMultiplier;
            m_GravityMultiplier = origGravityMultiplier;
        }

        /// <summary>
        /// Reads the movement axes into m_Input; a diagonal is cut to length 1.
        /// </summary>
        /// <param name="speed">Rychlost pohybu</param>
        protected void GetInput(out float speed)
        {
            float horizontal = CrossPlatformInputManager.GetAxis("Horizontal");
            float vertical = CrossPlatformInputManager.GetAxis("Vertical");

            speed = m_WalkSpeed;
            m_Input = new Vector2(horizontal, vertical);
            if (m_Input.sqrMagnitude > 1f)
                m_Input.Normalize();
        }

        protected void PlayJumpSound()
        {
            if (m_AudioSource == null || m_JumpSound == null)
                return;
            m_AudioSource.clip = m_JumpSound;
            m_AudioSource.Play();
        }

        /// <summary>
        /// Advances the step cycle while walking on the ground and plays a footstep every
        /// m_StepInterval of it.
        /// </summary>
        protected void ProgressStepCycle(float speed)
        {
            if (m_CharacterController.velocity.sqrMagnitude > 0f && (m_Input.x != 0f || m_Input.y != 0f))
            {
                m_StepCycle += (m_CharacterController.velocity.magnitude + speed) * Time.fixedDeltaTime;
            }

            if (m_StepCycle <= m_NextStep)
                return;

            m_NextStep = m_StepCycle + m_StepInterval;
            PlayFootStepAudio();
        }

        private void PlayFootStepAudio()
        {
            if (!m_CharacterController.isGrounded || m_AudioSource == null || m_FootstepSounds == null || m_FootstepSounds.Length == 0)
                return;
            m_AudioSource.clip = m_FootstepSounds[Random.Range(0, m_FootstepSounds.Length)];
            m_AudioSource.Play();
        }

        /// <summary>
        /// Head bob: the camera rises and falls once per step while walking on the ground, and dips
        /// on landing.
        /// </summary>
        protected void UpdateCameraPosition(float speed)
        {
            if (!m_UseHeadBob)
                return;

            Vector3 newCameraPosition = m_OriginalCameraPosition;
            if (m_CharacterController.isGrounded && m_CharacterController.velocity.sqrMagnitude > 0f)
            {
                newCameraPosition.y += Mathf.Sin(m_StepCycle / m_StepInterval * 2f * Mathf.PI) * m_HeadBobAmount;
            }
            newCameraPosition.y -= m_JumpBob.Offset();
            m_Camera.transform.localPosition = newCameraPosition;
        }

        /// <summary>
        /// Pushes a free rigidbody that the player walks into; one stood on is left alone.
        /// </summary>
        protected void ProcessColliderHit(ref ControllerColliderHit hit)
        {
            if (m_CollisionFlags == CollisionFlags.Below)
                return;

            Rigidbody body = hit.gameObject.GetComponent<Rigidbody>();
            if (body == null || body.isKinematic)
                return;

            body.AddForce(m_CharacterController.velocity * 0.1f, ForceMode.Impulse);
        }
    }
}
