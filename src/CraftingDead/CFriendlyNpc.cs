/*
 * Drives a passive creature that wanders at random and flees from a recent attacker. If it eats
 * grass, it grazes by turning the grass block under it into ground and restores the grass after
 * ten seconds. UpdateBehavior either flees or calls MakeRandomDecision, whose rolls lead to Eat,
 * movement or CompleteEat. eatingBlock is the state shared between Eat and CompleteEat.
 */
using System;
using SolvoTix;
using UnityEngine;

namespace CraftingDead {
    public class CFriendlyNpc : CNpcBase {
        [SerializeField, Tooltip("Ci moze zrat travu")]
        protected bool eatsGrass;

        /// <summary>
        /// The grass block being eaten, or waiting to regrow. While it is set, Eat does nothing.
        /// </summary>
        private CBlock eatingBlock;

        protected new void Awake() {
            base.Awake();
        }

        protected new void OnEnable() {
            base.OnEnable();
        }

        protected override void UpdateBehavior() {
            // The creature counts as fleeing only while it is hurt and a damage source is
            // recorded. The source must also be within 10 units, otherwise it behaves normally.
            if (this.damageHandler.health < this.damageHandler.maxHealth && this.damageHandler.lastDamageSource) {
                Vector3 position = this.damageHandler.lastDamageSource.source.position;
                if (CVector3.Distance3D(transform.position, position) < 10f) {
                    // 2·pos − source points directly away from the attacker. For example, at
                    // (0,0,0) with the attacker at (3,0,4), it heads toward (−3,0,−4).
                    this.SetLookingDirection(2f * transform.position - position);
                    this.SetMovingState(EMovingState.Running);
                } else {
                    this.MakeRandomDecision(false);
                }
            } else {
                this.MakeRandomDecision(false);
            }
        }

        protected override void ProcessMovingForward() {
            this.jumping = false;
            this.CastHeightRays();
            // Friendly version: too little headroom ahead (height size.y − 1) means turning away
            // before any other check.
            if (!this.HaveSpace(1, size.y - 1)) {
                this.SetRandomLookingDirection(false);
                return;
            }
            if (!this.IsColliderInFront()) {
                if (this.frontObjectCounter >= FRONT_OBJECT_COUNTER_MAX) {
                    this.SetIdle();
                } else {
                    this.SetRandomLookingDirection(false);
                }
                return;
            }
            // An obstacle is jumped only when there is room above it. Otherwise the creature turns
            // away.
            if (this.HitCollider(0, false)) {
                if (this.HaveSpace(1, size.y)) {
                    this.jumping = true;
                } else {
                    this.SetRandomLookingDirection(false);
                }
            }
        }

        protected void Eat() {
            if (this.eatsGrass && this.eatingBlock == null) {
                Vector3 position = transform.position;
                // Coordinates are rounded up to the cell the creature's feet are in; the block it
                // grazes is the one below that cell.
                this.eatingBlock = this.gameController.world.GetBlock(new CPosition3((int)Math.Ceiling(position.x), (int)Math.Ceiling(position.y) - 1, (int)Math.Ceiling(position.z)), true);
                // Only grass can be eaten. Anything else clears the block so a later attempt can
                // retry.
                if (this.eatingBlock == null || this.eatingBlock.type != EBlockType.Grass) {
                    this.eatingBlock = null;
                    return;
                }
                this.SetMovingState(EMovingState.Eating);
                // The creature stands still while eating.
                this.velocity = CVector3.zero;
            }
        }

        /// <summary>
        /// A hit knocks the creature out of a meal, so the meal is finished first: the grass is
        /// eaten and grazing can start again once it grows back.
        /// </summary>
        public override bool GetDamage(DamageInfo pDamageInfo) {
            if (this.movingState == EMovingState.Eating)
                this.CompleteEat();
            return base.GetDamage(pDamageInfo);
        }

        /// <summary>
        /// Changes state before recomputing velocity, so the new state applies to the movement.
        /// </summary>
        protected void MoveForward(bool pRunning) {
            this.SetMovingState(pRunning ? EMovingState.Running : EMovingState.Walking);
            this.RecomputeVelocity();
        }

        protected override void MakeRandomDecision(bool pForced = false) {
            // A forced roll in [0,0.004) always triggers an action when Standing, Walking or
            // Running. When Eating, only a quarter of forced rolls end the meal. Unforced rolls
            // act about 0.1% of the time per branch.
            float roll = pForced ? UnityEngine.Random.Range(0f, 0.004f) : UnityEngine.Random.value;
            switch (this.movingState) {
                case EMovingState.Standing: {
                        if (roll < 0.001f) {
                            this.SetRandomLookingDirection(false);
                            return;
                        }
                        if (roll < 0.002f) {
                            this.Eat();
                            return;
                        }
                        if (roll < 0.003f) {
                            this.MoveForward(true);
                            return;
                        }
                        if (roll < 0.004f) {
                            this.SetRandomLookingDirection(false);
                            this.MoveForward(false);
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
                            this.MoveForward(true);
                            return;
                        }
                        if (roll < 0.003f) {
                            this.Eat();
                            return;
                        }
                        if (roll < 0.004f) {
                            this.SetRandomLookingDirection(false);
                            return;
                        }
                        break;
                    }
                case EMovingState.Running: {
                        if (roll < 0.002f) {
                            this.SetIdle();
                            return;
                        }
                        if (roll < 0.004f) {
                            this.MoveForward(false);
                            return;
                        }
                        break;
                    }
                case EMovingState.Eating: {
                        // Ending a meal consumes the grass, then sends the creature walking in a
                        // random direction.
                        if (roll < 0.001f) {
                            this.CompleteEat();
                            this.SetRandomLookingDirection(false);
                            this.MoveForward(false);
                            return;
                        }
                        break;
                    }
            }
        }

        protected void CompleteEat() {
            // A creature loaded in the Eating state has no block: its meal just ends.
            if (this.eatingBlock == null)
                return;
            // The block becomes ground and its chunk is marked for an update so the change shows.
            this.eatingBlock.SetBlock(EBlockType.Ground);
            this.eatingBlock.chunk.UpdateNext();
            // After 10 seconds the chunk timer restores the grass, refreshes the chunk and frees
            // eatingBlock for the next meal.
            this.eatingBlock.chunk.Timer(delegate {
                this.eatingBlock.type = EBlockType.Grass;
                this.eatingBlock.chunk.UpdateNext();
                this.eatingBlock = null;
            }, 10f, true);
        }

        protected override void ResetAnimations() {
            this.anim.ResetTrigger(Animations.Idle);
            this.anim.ResetTrigger(Animations.Walk);
            this.anim.ResetTrigger(Animations.Eat);
            this.anim.ResetTrigger(Animations.Run);
        }
    }
}
