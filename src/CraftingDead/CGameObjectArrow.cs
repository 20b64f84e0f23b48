/*
 * Flies an arrow and resolves what it hits. Shoot resets the arrow and launches it with an
 * impulse, FixedUpdate ray-casts ahead of it each physics step, and OnCollisionArrowEnter decides
 * the outcome of a hit. A hard or immortal target bounces the arrow at a fraction of its speed. An
 * enemy takes weapon damage, tripled on a head collider, and the arrow then either hides or sticks
 * in the NPC; any other damageable gets the arrow stuck into the chunk. Sticking parents the arrow
 * to the hit collider and freezes its physics, and lastDamagedObject lets the next Shoot detach
 * the arrow from a block's chunk first.
 */
#region USINGS

using SolvoTix;
using UnityEngine;

#endregion

namespace CraftingDead
{
    public class CGameObjectArrow : CMonoBehaviour
    {
        #region PUBLIC_VARIABLES

        [Tooltip("Collider sipu")]
        [SerializeField]
        public BoxCollider col;

        [Tooltip("Fyzika sipu")]
        [SerializeField]
        public Rigidbody body;

        #endregion

        #region CLASS_VARIABLES

        [SerializeField]
        private WeaponInfo weaponInfo;
        /// <summary>
        /// Set on every ray hit that has a damageable, including hits that only bounce; Shoot reads
        /// it to take the arrow out of a block's chunk before relaunching.
        /// </summary>
        private IDamageable lastDamagedObject;
        private DamageSource damageSource;
        /// <summary>
        /// Set when OnCollisionArrowEnter reports a hit; it stops further ray casts until Shoot
        /// clears it.
        /// </summary>
        private bool hitted;

        /// <summary>
        /// Multiplier on the reflected velocity after a bounce; at 0.2, an arrow moving at 30
        /// units/s leaves at 6 units/s.
        /// </summary>
        [Tooltip("Sila odrazeneho sipu")]
        [SerializeField]
        private float reflectedPower = 0.2f;

        #endregion

        #region METHODS

        private void Awake()
        {
            CAssert.AutoCheck(this);
            // damageSource is created once, and Shoot replaces its source transform on each
            // launch.
            damageSource = new DamageSource(transform, CInGameController.Instance.playerManager);
            weaponInfo = CConfigWeapons.GetWeaponInfo(EBlockType.Arrow);
        }

        public void SetActive(bool pValue)
        {
            gameObject.SetActive(pValue);
        }

        public void Shoot(float pForce, Transform pSource)
        {
            // Only when the last target was a CBlock is the arrow removed from that chunk's
            // children by its position; any other target is simply forgotten.
            if (lastDamagedObject != null)
            {
                CBlock block = lastDamagedObject as CBlock;
                if (block != null)
                {
                    block.chunk.RemoveChild(transform.position);
                }

                lastDamagedObject = null;
            }

            damageSource.source = pSource;
            hitted = false;
            col.enabled = true;
            // Undoes Freeze by turning physics and the collider back on; the old velocity is then
            // cleared so the impulse alone sets the launch speed.
            body.isKinematic = false;
            body.velocity = CVector3.zero;
            body.AddForce(transform.forward * pForce, ForceMode.Impulse);
        }

        public void Freeze()
        {
            body.isKinematic = true;
            col.enabled = false;
        }

        public bool OnCollisionArrowEnter(RaycastHit pHit)
        {
            // A trigger collider never counts as a hit, and returning false lets the arrow keep
            // flying.
            if (pHit.collider.isTrigger)
            {
                return false;
            }

            DamagedObjectInfo info = CUtility.GetDamagedObjectInfo(pHit, CInGameController.Instance.world);
            lastDamagedObject = info.damageable;
            // With no damageable at the hit point the arrow is not stopped and keeps flying.
            if (lastDamagedObject == null)
            {
                return false;
            }

            // Pokud narazil sip na neco, co nema damage (napr. truhla) tak jej odraz
            if (info.damageHandler is CDamageHardHandler || info.damageHandler is CDamageImmortalHandler)
            {
                // Returning false keeps hitted unset, so FixedUpdate keeps ray-casting and the
                // bounced arrow can hit again.
                body.velocity = Vector3.Reflect(body.velocity, pHit.normal) * reflectedPower;
                return false;
            }

            if (info.damageHandler is CDamageEnemyHandler)
            {
                CNpcCollider collider = pHit.collider.transform.GetComponent<CNpcCollider>();
                DamageInfo damageInfo = weaponInfo.CreateDamageInfo(damageSource);
                if (collider != null && collider.IsHead)
                {
                    // A head hit triples the damage, truncated to int, so 7 becomes 21.
                    damageInfo.damage = (int)(damageInfo.damage * 3f);
                }
                // The arrow disappears if GetDamage returns true or the target is the player;
                // otherwise it stays stuck in the NPC through AddArrow and is frozen below.
                if (lastDamagedObject.GetDamage(damageInfo) || lastDamagedObject is CPlayerManager)
                {
                    gameObject.SetActive(false);
                    return true;
                }
                pHit.transform.gameObject.GetComponent<CNpcBase>().AddArrow(transform);
            }
            else
            {
                // For a non-enemy damageable the arrow is registered with the chunk it hit; if the
                // target is not a chunk, only an error is logged, and the arrow is still parented
                // and frozen below.
                CChunk chunk = pHit.transform.gameObject.GetComponent<CChunk>();
                if (chunk.IsNotNull())
                {
                    chunk.AddArrow(transform);
                }
                else
                {
                    CDebug.LogError(pHit.transform.name + " is not chunk");
                }
            }
            // Parenting to the hit collider makes the stuck arrow move with it.
            transform.SetParent(pHit.collider.transform);
            Freeze();
            return true;
        }

        private void FixedUpdate()
        {
            if (!hitted)
            {
                RaycastHit outHit;
                // The ray starts half a unit ahead along the arrow's forward axis and reaches as
                // far as the body moves this step, speed times fixedDeltaTime; 40 units/s over
                // 0.02 s gives 0.8 units.
                Vector3 origin = transform.position + transform.forward / 2;
                Vector3 steps = body.velocity * Time.fixedDeltaTime;

                bool willCollide = Physics.Raycast(new Ray(origin, transform.forward), out outHit, CVector3.Distance3D(origin, origin + steps), LayerMasks.ProjectileCollision, QueryTriggerInteraction.Ignore);
                if (willCollide)
                {
                    if (OnCollisionArrowEnter(outHit))
                    {
                        hitted = true;
                    }
                }

                // Only a flying arrow, whose collider is enabled, turns to face its velocity; a
                // frozen one keeps the orientation it stuck with.
                if (col.enabled)
                {
                    transform.LookAt(transform.position + body.velocity);
                }
            }
        }

        #endregion
    }
}
