/*
 * Drives a first-person player controller in each physics step. FixedUpdate turns the 2D move
 * input into a direction along the ground, applies fly mode, ladder climbing, a timed slow-down
 * and gravity, then moves the CharacterController and drives the hand animation. Collision
 * callbacks feed state back into that step: CheckAutoJump sets m_JumpNext, m_Climb and
 * m_freezeAxis, which the next FixedUpdate reads, and CheckSpikes deals damage from blocks under
 * the feet. All block lookups use the world reference that Awake caches.
 */
using System.Diagnostics.CodeAnalysis;
using SolvoTix;
using SolvoTix.Mobile;
using UnityEngine;

namespace CraftingDead {
    public class CDFpsController : CFirstPersonController {
        /// <summary>
        /// Length in seconds, counted from m_freezeAxisTime, during which horizontal speed is cut
        /// to a fifth.
        /// </summary>
        [SerializeField] float freezeTime;

        /// <summary>
        /// m_Climb is set by collision handling and cleared by the next FixedUpdate; m_Stick keeps
        /// gravity off while the player stays in a ladder block; m_AutoJump blocks repeated
        /// auto-jumps until a hit that doesn't qualify clears it; m_Climbed remembers that the last
        /// side hit was on a ladder.
        /// </summary>
        bool m_Climb, m_Stick, m_AutoJump, m_Climbed, m_freezeAxis;
        float m_freezeAxisTime = 0.5f;

        // chached variables
        CInGameController gameController;
        CPlayerManager player;
        CHandPicker handPicker;
        CWorld world;

        /// <summary>
        /// Caches the player, world and hand picker from the in-game controller singleton. m_Stick
        /// starts false so gravity applies from the first step.
        /// </summary>
        void Awake() {
            base.Awake();
            player = GetComponent<CPlayerManager>();
            gameController = CSingleton<CInGameController>.Instance;
            world = gameController.world;
            handPicker = gameController.handPicker;
            m_Stick = false;
        }

        public void ActivateGravity() {
            m_GravityMultiplier = origGravityMultiplier;
        }

        /// <summary>
        /// FixedUpdate rewrites m_GravityMultiplier on most steps (grounded, or airborne and not
        /// sticking), so a zero set here lasts only until such a step.
        /// </summary>
        public void DeactivateGravity() {
            m_GravityMultiplier = 0;
        }

        protected void FixedUpdate() {
            Vector2 input = m_Input;
            // The slow-down ends once freezeTime seconds have passed since m_freezeAxisTime was
            // stamped in CheckAutoJump.
            if (m_freezeAxis && m_freezeAxisTime + freezeTime < Time.time)
                m_freezeAxis = false;
            GetInput(out float speed);
            // Builds right * input.x + forward * input.y component by component; for example input
            // (1, 1) gives right + forward, which is normalized below so diagonal movement isn't
            // faster.
            var verticalNormal = transform.right;
            verticalNormal.x *= input.x;
            verticalNormal.y *= input.x;
            verticalNormal.z *= input.x;
            var horizontalNormal = transform.forward;
            horizontalNormal.x *= input.y;
            horizontalNormal.y *= input.y;
            horizontalNormal.z *= input.y;
            horizontalNormal.x += verticalNormal.x;
            horizontalNormal.y += verticalNormal.y;
            horizontalNormal.z += verticalNormal.z;
            // get a normal for the surface that is being touched to move along it
            Physics.SphereCast(transform.position, m_CharacterController.radius, Vector3.down, out RaycastHit hitInfo, m_CharacterController.height / 2f, ~0, QueryTriggerInteraction.Ignore);
            // Projecting onto the plane under the feet makes the move follow slopes. normalized
            // keeps zero input at zero.
            horizontalNormal = Vector3.ProjectOnPlane(horizontalNormal, hitInfo.normal).normalized;
            if (m_Stick) {
                // Sticking ends as soon as the player's block is no longer a ladder, which lets
                // gravity return below.
                m_Stick = IsStillOnClimbObj();
            }
            if (m_FlyMode) {
                m_MoveDir.x = horizontalNormal.x * speed;
                m_MoveDir.z = horizontalNormal.z * speed;
            }
            else if (m_freezeAxis) {
                // During the slow-down, speed is divided by 5; for example speed 5 becomes 1.
                m_MoveDir.x = horizontalNormal.x * speed / 5;
                m_MoveDir.z = horizontalNormal.z * speed / 5;
            }
            else {
                m_MoveDir.x = horizontalNormal.x * speed;
                m_MoveDir.z = horizontalNormal.z * speed;
            }
            if (m_FlyMode) {
                // eulerAngles.x lies in [0, 360): 0–90 means looking down and gives a negative y.
                // Example: angle 45, input.y 1, speed 4 gives -2; angle 315 (45 up) gives (45 /
                // 90) * 1 * 4 = 2.
                var angle = m_Camera.transform.eulerAngles.x;
                if (angle >= 0 && angle <= 90) {
                    m_MoveDir.y = -(angle / 90 * input.y * speed);
                }
                else {
                    m_MoveDir.y = ((360 - angle) / 90 * input.y) * speed;
                }
                // In fly mode a jump adds upward speed on top of the pitch-based speed, with no
                // sound and without setting m_Jumping.
                if (m_Jump) {
                    m_MoveDir.y += m_JumpSpeed;
                    m_Jump = false;
                }
            }
            // When walking on the ground, a small constant downward speed keeps the controller in
            // contact with the floor.
            if (m_CharacterController.isGrounded && !m_FlyMode && !m_Climb) {
                m_GravityMultiplier = origGravityMultiplier;
                m_MoveDir.y = -m_StickToGroundForce;
                if (m_Jump) {
                    m_MoveDir.y = m_JumpSpeed;
                    PlayJumpSound();
                    m_Jump = false;
                    m_Jumping = true;
                }
            }
            else {
                // A climb step turns gravity off and takes vertical speed from the camera pitch,
                // as in fly mode. It then sets m_Stick and clears m_Climb, so a new side hit must
                // re-arm climbing for the next step.
                if (m_Climb) {
                    m_GravityMultiplier = 0;
                    var angle = m_Camera.transform.eulerAngles.x;
                    if (angle >= 0 && angle <= 90) {
                        m_MoveDir.y = -(angle / 90 * input.y * speed);
                    }
                    else {
                        m_MoveDir.y = ((360 - angle) / 90 * input.y) * speed;
                    }
                    m_Stick = true;
                    m_Climb = false;
                }
                else if (!m_Stick)
                    m_GravityMultiplier = origGravityMultiplier;
                // With the multiplier at 0 (climbing or sticking) this adds nothing, so the climb
                // speed carries through unchanged.
                m_MoveDir += Physics.gravity * m_GravityMultiplier * Time.fixedDeltaTime;
            }
            // OnControllerColliderHit runs inside Move, so the flag checks there see the flags
            // stored by the previous step.
            m_CollisionFlags = m_CharacterController.Move(m_MoveDir * Time.fixedDeltaTime);
            // Animation index 0 is used when there is no horizontal motion and index 1 otherwise;
            // vertical motion alone counts as standing.
            if (m_MoveDir.x == 0 && m_MoveDir.z == 0) {
                SetAnimation(0);
            }
            else {
                SetAnimation(1);
            }
            ProgressStepCycle(speed);
            UpdateCameraPosition(speed);
        }

        void OnControllerColliderHit(ControllerColliderHit hit) {
            ProcessColliderHit(ref hit);
            // Hits on NPCs skip both the spike damage and the auto-jump and climb logic.
            if (hit.gameObject.CompareTag("NPC"))
                return;
            // Spikes are checked only when the last flags were exactly Below, not combined with
            // side contact, and never in creative mode.
            if (m_CollisionFlags == CollisionFlags.Below && gameController.gameMode != CCraftingDead.EGameMode.CreativeMode)
                CheckSpikes();
            CheckAutoJump(ref hit);
        }

        /// <summary>
        /// Acts only on hits whose move direction is not strongly downward (y &gt; -0.5). It first
        /// tries an auto-jump over a side obstacle while grounded. Otherwise, for near-level moves,
        /// it arms a climb on a ladder, or keeps climbing for one more step after leaving a ladder
        /// and starts the slow-down window.
        /// </summary>
        void CheckAutoJump(ref ControllerColliderHit hit) {
            if (hit.moveDirection.y > -0.5f) {
                if (!m_AutoJump && (m_CollisionFlags & CollisionFlags.CollidedSides) == CollisionFlags.CollidedSides && m_CharacterController.isGrounded && CanJumpOverCollider(hit.moveDirection, hit.normal)) {
                    m_JumpNext = true;
                    m_AutoJump = true;
                }
                else if (hit.moveDirection.y >= -0.01f && hit.moveDirection.y <= 0.01f) {
                    if (CanClimb()) {
                        m_Climbed = true;
                        m_Climb = true;
                    }
                    else {
                        // True while less than freezeTime seconds have passed since the last
                        // slow-down started.
                        bool freezeRemainning = m_freezeAxisTime + freezeTime > Time.time;
                        if (m_Climbed || freezeRemainning) {
                            // Inside a running slow-down, climbing stays armed and the timer is
                            // not restarted.
                            if (m_freezeAxis && freezeRemainning) {
                                m_Climb = true;
                                return;
                            }
                            // This is the first non-ladder level hit after a ladder. Climbing is
                            // kept for this step and the timer starts now; with freezeTime 1 and a
                            // hit at t = 10, speed stays at a fifth until t = 11.
                            m_Climb = true;
                            m_Climbed = false;
                            m_freezeAxis = true;
                            m_freezeAxisTime = Time.time;
                        }
                        else
                            m_Climb = false;
                    }
                    m_AutoJump = false;
                }
                else {
                    m_AutoJump = false;
                }
            }
        }

        [SuppressMessage("ReSharper", "arg_DynamicMethodArgMemberAccess")]
        void SetAnimation(int pIndex) {
            handPicker.OnHandMove(pIndex);
        }

        /// <summary>
        /// pColliderPos is a unit step toward the wall. If the player's own block is empty, the
        /// jump is allowed when the block above the neighbour is empty. Otherwise there must be
        /// room above the player's own block; a mesh-collider block allows the jump at once, and
        /// any other block needs the neighbour to be solid with free space above it.
        /// </summary>
        bool CanJumpOver(Vector3 pColliderPos) {
            var pos = transform.position;
            CBlock block = world.GetBlock((CPosition3) pos, true);
            if (block == null)
                return world.GetBlock((CPosition3) (pos + pColliderPos + CVector3.up), true) == null;
            else {
                if (world.GetBlock((CPosition3) (pos + CVector3.up), true) == null) {
                    if (block.blockData.hasMeshCollider) // quads for doors's fix
                        return true;
                    return world.GetBlock((CPosition3) (pos + pColliderPos + CVector3.up), true) == null && world.GetBlock((CPosition3) (pos + pColliderPos), true) != null;
                }
                return false;
            }
        }

        /// <summary>
        /// Climbing is possible only while the block at the player's position is a wooden ladder;
        /// IsStillOnClimbObj applies the same test.
        /// </summary>
        bool CanClimb() {
            var pos = transform.position;
            CBlock block = world.GetBlock((CPosition3) pos, true);
            return block != null && block.type == EBlockType.WoodLadder;
        }

        /// <summary>
        /// Checks up to four blocks one unit below the player, at every floor/ceil combination of x
        /// and z, and stops at the first block that deals damage. Example: position (3.4, 5, 7.6)
        /// gives y 4 and checks (3,4,7), (3,4,8), (4,4,7) and (4,4,8). Nothing is checked while the
        /// player cannot take damage.
        /// </summary>
        void CheckSpikes() {
            if (!player.canGetDamage) return;

            var pos = transform.position;
            pos.y--;
            CBlock block = world.GetBlock(new CPosition3(Mathf.FloorToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.FloorToInt(pos.z)), true);
            if (player.TryToGetDamage(block)) return;
            block = world.GetBlock(new CPosition3(Mathf.FloorToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.CeilToInt(pos.z)), true);
            if (player.TryToGetDamage(block)) return;
            block = world.GetBlock(new CPosition3(Mathf.CeilToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.FloorToInt(pos.z)), true);
            if (player.TryToGetDamage(block)) return;
            block = world.GetBlock(new CPosition3(Mathf.CeilToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.CeilToInt(pos.z)), true);
            player.TryToGetDamage(block);
        }

        bool CanJumpOverCollider(Vector3 pCollisionDirection, Vector3 pNormal) {
            // A vertical normal component beyond ±0.01 means the hit was on a floor or ceiling,
            // not on a wall.
            if (pNormal.y > 0.01f || pNormal.y < -0.01f) {
                // collision from above or bedneath. Autojump shouldn't be done because y normal is not zero.
                return false;
            }
            // When we hit a collider, we need check if it is the array of 4 quads to fix rotated doors. 
            // If so, we can allow to jump over.
            if (Mathf.Abs(pCollisionDirection.x) > Mathf.Abs(pCollisionDirection.z)) {
                // Sliding with x mask (left or right).
                if (Mathf.Abs(pNormal.z) > 0.5f) {
                    // Norm is strictly sideways. No further checking is necessary.
                    return false;
                }
                // Both the block straight ahead and the one shifted against the normal's z
                // component must pass; for example, moving +x with normal z 0.3 checks right and
                // right - (0, 0, 0.3).
                if (pCollisionDirection.x > 0) {
                    // Colliding with right wall. 
                    var offset = new Vector3(0.0f, 0.0f, pNormal.z);
                    return CanJumpOver(CVector3.right) && CanJumpOver(CVector3.right - offset);
                }
                else {
                    // Colliding with left wall. 
                    var offset = new Vector3(0.0f, 0.0f, pNormal.z);
                    return CanJumpOver(CVector3.left) && CanJumpOver(CVector3.left - offset);
                }
            }
            else {
                // Sliding with z mask (forward or backward).
                if (Mathf.Abs(pNormal.x) > 0.5f) {
                    // Norm is strictly sideways. No further checking is necessary.
                    return false;
                }
                // The same two-block test as the x case, with the roles of x and z swapped.
                if (pCollisionDirection.z > 0) {
                    // Colliding with front wall. 
                    var offset = new Vector3(pNormal.x, 0.0f, 0.0f);
                    return CanJumpOver(CVector3.forward) && CanJumpOver(CVector3.forward - offset);
                }
                else {
                    // Colliding with back wall. 
                    var offset = new Vector3(pNormal.x, 0.0f, 0.0f);
                    return CanJumpOver(CVector3.back) && CanJumpOver(CVector3.back - offset);
                }
            }
        }

        bool IsStillOnClimbObj() {
            var pos = transform.position;
            CBlock block = world.GetBlock((CPosition3) pos, true);
            return block != null && block.type == EBlockType.WoodLadder;
        }
    }
}
