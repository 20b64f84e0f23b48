/*
 * Drives a hostile creature with a per-tick state machine. UpdateBehavior sends Standing, Walking,
 * Running and Eating to NormalBehaviour, Following to FollowingBehaviour and Attacking to
 * AttackingBehaviour. NormalBehaviour notices the player within a range that depends on day or
 * night, then either attacks at once or starts a chase. The chase attacks the player when a ray
 * reaches them, attacks blocks that bar the way, or steps a detour counter (pathfindingMode)
 * through FindOtherWay. Shoot and OnAttackAnimation deal the ranged or melee hit and then end or
 * redirect the attack. Starting a chase, stopping an attack or chase, and Destroy are reported to
 * the NPC manager.
 */
using System;
using SolvoTix;
using UnityEngine;

namespace CraftingDead {
    public class CEnemyNpc : CNpcBase {
        protected const float MIN_VERTICAL_DISTANCE = 0.25f;

        [SerializeField, Tooltip("Rychlost v noci")]
        protected float nightSpeedRate;

        [SerializeField, Tooltip("Ako daleko bude vidiet (cez den)")]
        protected float visibilityRange;

        [SerializeField, Tooltip("Ako daleko bude vidiet (v noci)")]
        protected float visibilityIncreaseAtNight;

        [SerializeField, Tooltip("Ake velke je zorne pole NPC cez den (v noci je to 360°)")]
        protected float visibilityAngle;

        [SerializeField, Tooltip("Pocet sekund medzi animaciami utoku")]
        protected float damagePause;

        [SerializeField, Tooltip("Kolko pockat po spusteni animacie poskodenia")]
        protected float damageDelay;

        [SerializeField, Tooltip("Ako vysoko robi damage")]
        protected float damageHeight;

        [SerializeField, Tooltip("Po kolkych dnoch sa zacne generovat")]
        protected int minDayCount;

        [SerializeField, Tooltip("Definice zdravi NPC")]
        protected DamageInfo damageInfo;

        [SerializeField, Tooltip("Ako daleko robi damage")]
        protected float damageRange;

        [SerializeField]
        protected Vector3 playerRayOffset;

        protected CDayController dayController;
        protected CPlayerManager playerManager;
        protected Transform playerTransform;
        protected Vector3 followingTarget;
        /// <summary>
        /// Null when not attacking. Otherwise it holds the player or an obstacle chosen by
        /// SetDamageTarget, and isDamagingBlock tells which of the two it is.
        /// </summary>
        protected IDamageable attackingTarget;
        protected bool isDamagingBlock;
        /// <summary>
        /// Detour state: 0 means no detour. ±1..±5 count 45° turns, and ±10/±11 wind a detour down
        /// once the way is clear. The sign keeps the chosen side throughout.
        /// </summary>
        protected int pathfindingMode;
        /// <summary>
        /// Remembers the last active detour mode, so the next detour resumes on the same side
        /// unless StopPathfinding(true) clears it.
        /// </summary>
        protected int lastPathfindingMode;

        /// <summary>
        /// Set back to true by every hit in GetDamage. NormalBehaviour only reacts to the player
        /// while it is true.
        /// </summary>
        public bool canAttackAtPlayer = true;

        public override float speed {
            get {
                // At night the base speed is multiplied by nightSpeedRate, and animSpeed below is
                // scaled the same way so walk animations match the movement.
                return this.dayController.isDay ? base.speed : base.speed * this.nightSpeedRate;
            }
        }

        public override float animSpeed {
            get {
                return this.dayController.isDay ? base.animSpeed : base.animSpeed * this.nightSpeedRate;
            }
        }

        protected float visibilityDistance {
            get {
                // At night the base range grows by a per-day factor that cycles through five table
                // entries. Day 7 uses entry (7-1)%5 = 1 and day 5 uses entry 4. dayCount must be
                // at least 1 and the table must have five entries.
                return this.dayController.isDay ? this.visibilityRange : this.visibilityRange + this.visibilityIncreaseAtNight * CConfigGame.NPC.increaseEnemyVisibilityRangeAtNightPerDay[(this.dayController.dayCount - 1) % 5];
            }
        }

        protected bool haveDirectRayToPlayer {
            get {
                // The direction comes from the NPC's pivot, but the ray starts at the centre plus
                // playerRayOffset.
                Vector3 to = this.GetPlayerDirection(false);
                Vector3 from = this.centerPosition + this.playerRayOffset;
                // The player must be within 30° of facing. Because the ray only tests the Player
                // layer, this checks whether the player lies within damageRange along that
                // direction.
                return Vector3.Angle(to, transform.forward) < 30f && Physics.Raycast(from, to.normalized, this.damageRange, LayerMasks.Player, QueryTriggerInteraction.Ignore);
            }
        }

        private bool isSpaceRightOrLeft {
            get {
                var f = transform.forward;
                var r = transform.right;
                var pos = this.centerPosition;
                // True if either diagonal (forward+right or forward−right) has no collider within
                // 1.25 units, meaning a sidestep around the obstacle is possible.
                return !Physics.Raycast(pos, f + r, 1.25f, LayerMasks.All, QueryTriggerInteraction.Ignore) ||
                       !Physics.Raycast(pos, f - r, 1.25f, LayerMasks.All, QueryTriggerInteraction.Ignore);
            }
        }

        protected bool isPathFindingActive {
            get {
                return this.pathfindingMode != 0;
            }
        }

        protected new void Awake() {
            base.Awake();
            this.dayController = this.gameController.dayController;
            this.playerManager = this.gameController.playerManager;
            this.playerTransform = this.playerManager.transform;
            // Reach is extended by the ray pivot's forward offset once per Awake, so the
            // serialized value is measured from that pivot. OnEnable does not add it again.
            this.damageRange += this.raycastPivot.z;
            // The serialized value is the full cone width, while checks compare against the angle
            // from forward. For example, 120 becomes 60 on each side.
            this.visibilityAngle /= 2f;
        }

        protected new void OnEnable() {
            base.OnEnable();
            // Each enable starts with no detour in progress and no remembered side.
            this.pathfindingMode = 0;
            this.lastPathfindingMode = 0;
        }

        public override void Destroy() {
            // The manager is told the creature is no longer hostile before the base destroy runs.
            this.gameController.npcManager.OnEnemyNormal(this);
            base.Destroy();
        }

        /// <summary>
        /// Ranged counterpart of OnAttackAnimation. A missing or dead target ends the attack, and a
        /// player out of the 30°/range ray turns the attack back into a chase.
        /// </summary>
        protected void Shoot() {
            if (this.attackingTarget == null || this.attackingTarget.dead) {
                this.StopAttack();
                return;
            }
            if (this.isDamagingBlock) {
                this.ShootArrow();
            } else if(this.haveDirectRayToPlayer) {
                ShootArrow();
            } else {
                this.OnPlayerGotAwayForAttack();
            }
        }

        private void ShootArrow() {
            // The arrow spawns one unit ahead at damageHeight. It is aimed at the player's
            // position even when the target is a block.
            Vector3 position = transform.position + transform.forward;
            position.y += this.damageHeight;
            Quaternion rotation = Quaternion.LookRotation(playerTransform.position - position);
            // Adds up to ±1.8° of random yaw.
            rotation *= Quaternion.Euler(Vector3.up * UnityEngine.Random.Range(-1.8f, 1.8f));
            // Rotating about −X by a value in [−1, 16] degrees mostly tilts the shot upward,
            // giving arrows a lifted spread.
            rotation *= Quaternion.Euler(Vector3.left * UnityEngine.Random.Range(-1f, 16f));
            CSingleton<CInGameController>.Instance.handItemController.ShootArrow(transform, position, rotation);
        }

        protected void OnAttackAnimation() {
            if (this.attackingTarget == null || this.attackingTarget.dead) {
                this.StopAttack();
                return;
            }
            if (this.isDamagingBlock) {
                // A true result from GetDamage ends the attack. After a block, StopAttack resumes
                // the chase.
                if (this.attackingTarget.GetDamage(this.damageInfo)) {
                    this.StopAttack();
                }
            }
            else if (this.haveDirectRayToPlayer) {
                if (this.attackingTarget.GetDamage(this.damageInfo)) {
                    this.StopAttack();
                }
            }
            else {
                this.OnPlayerGotAwayForAttack();
            }
        }

        protected void StopAttack() {
            this.gameController.npcManager.OnEnemyNormal(this);
            this.attackingTarget = null;
            // Breaking a block only cleared the path, so the chase continues. Any other ended
            // attack falls back to idle and a forced random decision, which always acts.
            if (this.isDamagingBlock) {
                this.StartFollowPlayer();
            } else {
                this.SetIdle();
                this.MakeRandomDecision(true);
            }
        }

        protected void OnPlayerGotAwayForAttack() {
            // Unlike StopAttack, the manager is not told: the creature stays hostile and goes
            // straight back to following.
            this.attackingTarget = null;
            this.StartFollowPlayer();
        }

        protected void StopFollowingPlayer() {
            this.gameController.npcManager.OnEnemyNormal(this);
            // Clears both detour state and the remembered side, so a later chase starts its detour
            // choice fresh.
            this.StopPathfinding(true);
            this.MakeRandomDecision(true);
        }

        protected void SetDamageTarget(IDamageable pDamageableObject, bool pIsBlock = false) {
           this.SetMovingState(EMovingState.Attacking);
            this.isDamagingBlock = pIsBlock;
            // Attacking a block keeps the detour state so the chase can resume where it was.
            // Attacking the player ends any detour.
            if (!pIsBlock) {
                this.StopPathfinding(true);
            }
            this.attackingTarget = pDamageableObject;
            // The creature stands still while attacking.
            this.velocity = SolvoTix.CVector3.zero;
        }

        protected void StartFollowPlayer() {
            // During a detour the current heading is the detour's, so turning to the player would
            // undo it.
            if (!this.isPathFindingActive) {
                this.LookAtPlayer(false);
            }
            this.gameController.npcManager.OnEnemyFollowingOrAttacking(this);
            this.MoveForward(EMovingState.Following, true);
        }

        /// <summary>
        /// pCanDamageObstacle is not read here. Obstacle handling happens in FollowingBehaviour.
        /// </summary>
        protected void MoveForward(EMovingState state, bool pCanDamageObstacle) {
            this.SetMovingState(state);
            RecomputeVelocity();
        }

        public override bool GetDamage(DamageInfo pDamageInfo) {
            // Any hit re-enables player attacks. A hit from the player also turns the creature
            // toward the hit's source.
            canAttackAtPlayer = true;
            if (pDamageInfo.source.damageable is CPlayerManager) {
                SetLookingDirection(pDamageInfo.source.source.position);
            }
            return base.GetDamage(pDamageInfo);
        }

        protected virtual void NormalBehaviour() {
            // Distance is measured from the NPC's front bottom to the player's feet.
            Vector3 playerDirection = this.GetPlayerDirection(true);
            if (this.canAttackAtPlayer && this.playerManager.alive && playerDirection.magnitude < this.visibilityDistance) {
                if (this.haveDirectRayToPlayer) {
                    this.SetDamageTarget(this.playerManager, false);
                } else if (this.lastDamageWasFromPlayer || this.dayController.isNight || Vector3.Angle(playerDirection, transform.forward) < this.visibilityAngle) {
                    this.StartFollowPlayer();
                }
            } else if (!this.HaveSpace(2, size.y)) {
                this.FindOtherWay();
                return;
            }
            // Also runs after an attack or chase was chosen. Both random-decision switches only
            // act in Standing or Walking, so it then does nothing.
            this.MakeRandomDecision(false);
        }

        protected virtual void AttackingBehaviour() {
            // Attacking only keeps the creature facing the player. Damage itself comes from Shoot
            // or OnAttackAnimation.
            this.LookAtPlayer(false);
        }

        protected virtual void FollowingBehaviour() {
            // Decisions wait until a jump finishes.
            if (this.jumping) {
                return;
            }
            float playerDistance = this.GetPlayerDirection(true).magnitude;
            if (this.playerManager.dead || playerDistance > this.visibilityDistance) {
                this.StopFollowingPlayer();
                return;
            }
            // Beyond reach, the obstacle logic may take a detour step (false stops here). Within
            // reach, a true result means the player is now under attack.
            if (playerDistance > this.damageRange) {
                if (!this.OnPlayerOutOfDamageWhileFollowing()) {
                    return;
                }
            } else if (this.PlayerIsCloseWhileFollowing()) {
                return;
            }
            // Reaching here means the way was clear this tick. The first clear tick turns an
            // active detour into ±10, and the next one ends it while keeping the remembered side.
            // For example, mode 3 becomes 10, then 0 with lastPathfindingMode 10.
            if (this.pathfindingMode == 10 || this.pathfindingMode == -10) {
                this.StopPathfinding(false);
            } else if (this.isPathFindingActive) {
                this.pathfindingMode = Math.Sign(this.pathfindingMode) * 10;
            }
        }

        /// <summary>
        /// Returns false when it took a detour step, and true when the creature walks on or starts
        /// attacking a blocking object.
        /// </summary>
        protected virtual bool OnPlayerOutOfDamageWhileFollowing() {
            if (this.HitCollider(1, true)) {
                // A free diagonal is preferred over breaking through.
                if (this.isSpaceRightOrLeft) {
                    this.FindOtherWay();
                    return false;
                }
                if (!this.HaveSpace(2, size.y)) {
                    DamagedObjectInfo damagedObjectInfo = CUtility.GetDamagedObjectInfo(this.FindRaycastHit(1), gameController.world);
                    // Other enemies are never attacked. The creature routes around them.
                    if (damagedObjectInfo.damageable is CEnemyNpc) {
                        this.FindOtherWay();
                        return false;
                    }
                    // Only an obstacle with no room to pass is attacked, as a block target.
                    this.SetDamageTarget(damagedObjectInfo.damageable, true);
                } else {
                    this.FindOtherWay();
                    return false;
                }
            } else if (this.HaveSpace(2, size.y)) {
                if (!this.isPathFindingActive) {
                    this.LookAtPlayer(false);
                }
                this.RecomputeVelocity();
            } else {
                this.FindOtherWay();
                return false;
            }
            return true;
        }

        protected bool PlayerIsCloseWhileFollowing() {
            if (this.haveDirectRayToPlayer) {
                this.SetDamageTarget(this.playerManager, false);
                return true;
            }
            // Within reach but without a ray to the player, an obstacle at body height is attacked
            // as a block, unless it is another enemy.
            RaycastHit raycastHit = this.FindRaycastHit(0, size.y, true);
            if (raycastHit.collider) {
                DamagedObjectInfo damagedObjectInfo = CUtility.GetDamagedObjectInfo(raycastHit, gameController.world);
                if (!(damagedObjectInfo.damageable is CEnemyNpc)) {
                    SetDamageTarget(damagedObjectInfo.damageable, true);
                }
            }
            // Returns false even after choosing a block target, so FollowingBehaviour still
            // updates the detour state this tick.
            return false;
        }

        protected void FindOtherWay() {
            // An active detour is remembered before stepping. A new detour picks its side from the
            // remembered side, then a free 45° heading, then a coin flip.
            if (this.isPathFindingActive) {
                this.lastPathfindingMode = this.pathfindingMode;
            } else {
                if (this.lastPathfindingMode != 0) {
                    this.pathfindingMode = Math.Sign(this.lastPathfindingMode);
                } else if (this.CanGoForward(45f, size.z)) {
                    this.pathfindingMode = 1;
                } else if (this.CanGoForward(-45f, size.z)) {
                    this.pathfindingMode = -1;
                } else {
                    this.pathfindingMode = UnityEngine.Random.value < 0.5f ? -1 : 1;
                }
                // Freezes the player position at the start of a detour.
                this.followingTarget = this.playerTransform.position;
                this.velocity = SolvoTix.CVector3.zero;
            }
            // Trace for side +1: the modes run 1→2→3→4→5 with a −45° turn each, so four turns
            // cover 180° before mode 5 gives up. From 10 the creature moves on to 11, and 11 turns
            // back 45° and restarts at 1. Negative modes mirror this with opposite turns.
            switch (this.pathfindingMode) {
                case 1:
                case 2:
                case 3:
                case 4:
                    this.SetRotation(-45f);
                    this.pathfindingMode++;
                    break;
                case 5:
                    this.StopPathfinding(true);
                    break;
                case 10:
                    this.RecomputeVelocity();
                    this.pathfindingMode++;
                    break;
                case 11:
                    this.SetRotation(45f);
                    this.pathfindingMode = 1;
                    break;
                case -4:
                case -3:
                case -2:
                case -1:
                    this.SetRotation(45f);
                    this.pathfindingMode--;
                    break;
                case -5:
                    this.StopPathfinding(true);
                    break;
                case -10:
                    this.RecomputeVelocity();
                    this.pathfindingMode--;
                    break;
                case -11:
                    this.SetRotation(-45f);
                    this.pathfindingMode = -1;
                    break;
            }
        }

        protected void StopPathfinding(bool pResetLastState) {
            this.pathfindingMode = 0;
            // Passing false keeps the remembered side, so a later detour continues on it.
            if (pResetLastState) {
                this.lastPathfindingMode = 0;
            }
            this.RecomputeVelocity();
        }

        protected override void UpdateBehavior() {
            // Dead and None states do nothing.
            switch (this.movingState) {
                case EMovingState.Attacking:
                    this.AttackingBehaviour();
                    return;
                case EMovingState.Following:
                    this.FollowingBehaviour();
                    return;
                case EMovingState.Standing:
                case EMovingState.Walking:
                case EMovingState.Running:
                case EMovingState.Eating:
                    this.NormalBehaviour();
                    return;
                case EMovingState.None:
                case EMovingState.Dead:
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Enemy version: blocked movement becomes a detour step while a detour is active and a
        /// random turn otherwise. It jumps when HitCollider(0) reports a hit and HaveSpace(1)
        /// reports room.
        /// </summary>
        protected override void ProcessMovingForward() {
            this.jumping = false;
            this.CastHeightRays();
            if (!this.IsColliderInFront()) {
                // Once frontObjectCounter reaches its limit, the creature gives up and idles.
                if (this.frontObjectCounter >= FRONT_OBJECT_COUNTER_MAX) {
                    this.SetIdle();
                } else {
                    if (this.isPathFindingActive) {
                        this.FindOtherWay();
                    } else {
                        SetRandomLookingDirection(false);
                    }
                }
                return;
            }
            if (this.HitCollider(0, false) && this.HaveSpace(1, size.y)) {
                this.jumping = true;
            }
        }

        protected override void MakeRandomDecision(bool pForced = false) {
            // Night uses separate, more frequent odds that also steer toward the player.
            if (this.dayController.isNight) {
                this.MakeRandomDecisionAtNight(pForced);
                return;
            }
            this.MakeRandomDecisionInDay(pForced);
        }

        protected virtual void MakeRandomDecisionInDay(bool pForced) {
            // A forced call rolls below 0.002, so a decision always happens. An unforced roll in
            // [0,1) acts only about 0.2% of the time.
            float roll = pForced ? UnityEngine.Random.Range(0f, 0.002f) : UnityEngine.Random.value;
            switch (this.movingState) {
                case EMovingState.Standing: {
                        // Below 0.001 both branches run. Standing therefore always ends in a
                        // random heading and a walk when forced.
                        if (roll < 0.001f) {
                            this.SetRandomLookingDirection(false);
                        }
                        if (roll < 0.002f) {
                            this.SetRandomLookingDirection(false);
                            this.MoveForward(EMovingState.Walking, false);
                            return;
                        }
                        break;
                    }
                case EMovingState.Walking: {
                        if (roll < 0.001f) {
                            this.SetIdle();
                            return;
                        }
                        if (roll < 0.002f) {
                            this.SetRandomLookingDirection(false);
                        }
                        break;
                    }
            }
        }

        protected virtual void MakeRandomDecisionAtNight(bool pForced) {
            // Forced night rolls fall in [0,0.01). From Standing, half wander randomly and half
            // walk toward the player. Walking splits 25% idle, 25% turn and 50% face the player.
            float roll = pForced ? UnityEngine.Random.Range(0f, 0.01f) : UnityEngine.Random.value;
            switch (this.movingState) {
                case EMovingState.Standing: {
                        if (roll < 0.005f) {
                            this.SetRandomLookingDirection(false);
                            this.MoveForward(EMovingState.Walking, false);
                            return;
                        }
                        if (roll < 0.01f) {
                            this.LookAtPlayer(false);
                            this.MoveForward(EMovingState.Walking, false);
                            return;
                        }
                        break;
                    }
                case EMovingState.Walking: {
                        if (roll < 0.0025f) {
                            this.SetIdle();
                            return;
                        }
                        if (roll < 0.005f) {
                            this.SetRandomLookingDirection(false);
                            return;
                        }
                        if (roll < 0.01f) {
                            this.LookAtPlayer(false);
                        }
                        break;
                    }
            }
        }

        protected Vector3 GetPlayerDirection(bool pNpcFront) {
            // Vector from the NPC's front bottom, or from its pivot, to the player's feet. Its
            // magnitude is the distance used for range checks.
            return this.playerManager.bottomPosition - (pNpcFront ? this.frontBottomPosition : transform.position);
        }

        protected void LookAtPlayer(bool pReverse = false) {
            if (pReverse) {
                // Negating x and z mirrors the player's world position through the world's
                // vertical axis at x = z = 0, not through the NPC.
                Vector3 mirroredPosition = this.playerTransform.position;
                mirroredPosition.x = -mirroredPosition.x;
                mirroredPosition.z = -mirroredPosition.z;
                this.SetLookingDirection(mirroredPosition);
                return;
            }
            this.SetLookingDirection(this.playerTransform.position);
        }

        public override void OnDayStart() {
            // At daybreak, wandering enemies turn toward the mirrored position. Attacking or
            // following ones keep their heading.
            if (this.movingState == EMovingState.Standing || this.movingState == EMovingState.Walking || this.movingState == EMovingState.Running) {
                this.LookAtPlayer(true);
            }
            // animSpeed depends on day or night, so the animator is updated at both transitions.
            this.anim.speed = this.animSpeed;
        }

        public override void OnNightStart() {
            this.anim.speed = this.animSpeed;
        }

        protected override void ResetAnimations() {
            this.anim.ResetTrigger(Animations.Idle);
            this.anim.ResetTrigger(Animations.Walk);
            this.anim.ResetTrigger(Animations.Attack);
            this.anim.ResetTrigger(Animations.Run);
        }
    }
}
