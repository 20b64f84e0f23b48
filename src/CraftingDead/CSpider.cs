/*
 * An enemy NPC that can climb block walls. While climbing it turns off gravity and moves along its
 * up axis at climbingSpeed (+1 up, -1 down) times speed; otherwise it moves forward. The normal
 * and following behaviours each split into a climbing variant and a ground variant. Climb
 * decisions combine ray hits on the wall in front (HaveBlocksToClimb) with free space above or
 * below (hasSpaceUp and hasSpaceDown), and the climbing flag is saved and read back through Save
 * and SetData.
 */
using UnityEngine;
using SolvoTix;

namespace CraftingDead {
    public sealed class CSpider : CEnemyNpc {
        // climb
        bool climbing;
        /// <summary>
        /// 0 when not climbing; its sign gives the climb direction.
        /// </summary>
        float climbingSpeed;

        void Awake() {
            base.Awake();
            climbing = false;
            climbingSpeed = 0;
        }

        /// <summary>
        /// Resets climbing each time the object is enabled, so a reused object doesn't keep an old
        /// climb.
        /// </summary>
        void OnEnable() {
            base.OnEnable();
            climbing = false;
            climbingSpeed = 0;
            anim.SetBool(Animations.Climbing, false);
        }

        /// <summary>
        /// A spider saved mid-climb climbs on, up or down as its saved velocity went.
        /// </summary>
        protected override void SetData(bool pClimbing) {
            // climbingSpeed is still 0 after OnEnable, so StartClimb passes its early return even
            // though climbing is already true.
            this.climbing = pClimbing;
            if (pClimbing)
                StartClimb(velocity.y < 0 ? -1 : 1);
        }

        void StartClimb(float pVerticalSpeed) {
            // When the direction is unchanged it returns early, so the animation and velocity are
            // not reset on every tick.
            if (climbingSpeed == pVerticalSpeed)
                return;
            climbing = true;
            climbingSpeed = pVerticalSpeed;
            anim.SetBool(Animations.Climbing, true);
            body.useGravity = false;
            RecomputeVelocity();
        }

        void StopClimb() {
            if (!climbing)
                return;
            climbing = false;
            climbingSpeed = 0;
            anim.SetBool(Animations.Climbing, false);
            body.useGravity = true;
            RecomputeVelocity();
        }

        bool hasSpaceUp {
            get {
                var pos = transform.position;
                pos.y += size.y;
                // Casts from the top of the body (position raised by size.y) upward.
                return CastRays(pos, CVector3.up);
            }
        }

        bool hasSpaceDown {
            get { return CastRays(transform.position, CVector3.down); }
        }

        bool canClimbUp {
            get {
                // A climb up needs wall hits on ray rows 1 to size.y and free space above.
                return HaveBlocksToClimb(1, (int) size.y) && hasSpaceUp;
            }
        }

        bool canClimbDown {
            get {
                // A climb down checks rows 0 to size.y - 2 and needs free space below.
                return HaveBlocksToClimb(0, (int) size.y - 2) && hasSpaceDown;
            }
        }

        /// <summary>
        /// Keeps climbing in the current direction while the wall and space allow it; otherwise it
        /// drops back to ground movement.
        /// </summary>
        void NormalClimbingBehaviour() {
            if (climbingSpeed > 0) {
                if (canClimbUp)
                    StartClimb(1);
                else
                    StopClimb();
            }
            else if (climbingSpeed < 0) {
                if (canClimbDown)
                    StartClimb(-1);
                else
                    StopClimb();
            }
        }

        void NormalBasicBehaviour() {
            var vectorToPlayer = GetPlayerDirection(true);
            if (canAttackAtPlayer && playerManager.alive && vectorToPlayer.magnitude < visibilityDistance) {
                // hrac nie je ziadnymi objektmi skryty a mozno ho vidiet
                if (haveDirectRayToPlayer) {
                    // pokial mame jasny vyhlad, tak nas dokazu vsimnut aj napriek nasmu cisto nahodnemu pohybu
                    SetDamageTarget(playerManager);
                }
                else if (lastDamageWasFromPlayer || dayController.isNight || Vector3.Angle(vectorToPlayer, transform.forward) < visibilityAngle) {
                    // pokial nas zrane z nejakeho dovodu hrac, zaklinujeme sa na neho alebo je noc a hrac je v nasej blizkosti
                    StartFollowPlayer();
                }
                return;
            }
            // With no space on rows 2 to size.y ahead, the spider jumps instead of wandering.
            if (!HaveSpace(2, (int) size.y)) {
                jumping = true;
                return;
            }
            MakeRandomDecision();
        }

        protected override void NormalBehaviour() {
            if (climbing)
                NormalClimbingBehaviour();
            else
                NormalBasicBehaviour();
        }

        void FollowingClimbingBehaviour() {
            var vectorToPlayer = GetPlayerDirection(true);
            // Climbs up when the player is more than MIN_VERTICAL_DISTANCE above, climbs down when
            // the player is more than 0.25 below, and stops climbing in between.
            if (vectorToPlayer.y > MIN_VERTICAL_DISTANCE) {
                if (canClimbUp)
                    StartClimb(1);
                else
                    StopClimb();
            }
            else if (vectorToPlayer.y < -0.25f) {
                if (canClimbDown)
                    StartClimb(-1);
                else
                    StopClimb();
            }
            else
                StopClimb();
        }

        /// <summary>
        /// Starts a climb toward the player's height when the wall allows it and returns. Otherwise
        /// it stays on the ground facing the player and goes on to the distance and pathfinding
        /// handling.
        /// </summary>
        void FollowingBasicBehaviour() {
            var vectorToPlayer = GetPlayerDirection(true);
            if (vectorToPlayer.y > MIN_VERTICAL_DISTANCE) {
                if (canClimbUp) {
                    StartClimb(1);
                    return;
                }
                else {
                    StopClimb();
                    LookAtPlayer(false);
                }
            }
            else if (vectorToPlayer.y < -0.25f) {
                if (canClimbDown) {
                    StartClimb(-1);
                    return;
                }
                else {
                    StopClimb();
                    LookAtPlayer(false);
                }
            }
            if (vectorToPlayer.magnitude > damageRange) {
                // this is here because of lower performance of SetDamageTarget than StopFollowingPlayer
                if (!OnPlayerOutOfDamageWhileFollowing())
                    return;
            }
            else if (PlayerIsCloseWhileFollowing())
                return;
            // restore state
            if (pathfindingMode == 10 || pathfindingMode == -10)
                StopPathfinding(false);
            else if (isPathFindingActive)
                pathfindingMode = System.Math.Sign(pathfindingMode) * 10;
        }

        protected override void FollowingBehaviour() {
            // Following ends as soon as the player is dead.
            if (playerManager.dead) {
                StopFollowingPlayer();
                return;
            }
            if (climbing)
                FollowingClimbingBehaviour();
            else if (!jumping)
                FollowingBasicBehaviour();
        }

        protected override void ProcessMovingForward() {
            // The flag is cleared on every forward step and set again only when row 0 hits a
            // collider with space on rows 1 to size.y.
            jumping = false;
            // test raycasty pre prekazky
            CastHeightRays();
            if (!IsColliderInFront()) {
                // nenarazili sme na ziadnu stenu
                if (frontObjectCounter >= FRONT_OBJECT_COUNTER_MAX)
                    SetIdle();
                else if (isPathFindingActive)
                    FindOtherWay();
                else
                    SetRandomLookingDirection(false);
            }
            else if (HitCollider(0) && HaveSpace(1, (int) size.y)) {
                jumping = true;
            }
        }

        /// <summary>
        /// A row fails when it has no hit, hits an NPC, or hits farther than 0.9 from
        /// frontMidPosition. One failed row is tolerated and a second one fails the check; for
        /// example, rows 1 to 3 with only row 2 failing returns true.
        /// </summary>
        bool HaveBlocksToClimb(int minHeight, int maxHeight) {
            bool firstFail = false;
            for (int i = minHeight; i <= maxHeight; i++) {
                var hit = FindRaycastHit(i);
                if (!hit.collider || hit.collider.gameObject.layer == Layer.NPC || CVector3.Distance3D(hit.point, frontMidPosition) > 0.9f)
                    if (firstFail)
                        return false;
                    else
                        firstFail = true;
            }
            return true;
        }

        protected override void RecomputeVelocity() {
            // Climbing moves along the spider's up axis, signed by climbingSpeed; otherwise it
            // moves forward at the base speed.
            if (climbing)
                velocity = transform.up * climbingSpeed * speed;
            else
                velocity = transform.forward * speed;
        }

        /// <summary>
        /// Adds the climbing flag to the base record; SetData reads it back on load.
        /// </summary>
        public override CSerializedNPC Save() {
            var data = base.Save();
            data.climb = this.climbing;
            return data;
        }
    }
}
