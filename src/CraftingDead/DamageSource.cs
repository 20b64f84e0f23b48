/*
 * Identifies who dealt a hit: the source transform, the weapon transform and the damageable behind
 * them.
 */
namespace CraftingDead
{
    using SolvoTix;
    using UnityEngine;

    public struct DamageSource
    {
        public Transform source;
        public Transform weapon;
        public IDamageable damageable;
        public static readonly DamageSource none = new DamageSource();

        /// <summary>
        /// Uses the same transform as both source and weapon.
        /// </summary>
        public DamageSource(Transform pTransform, IDamageable pDamageable) : this(pTransform, pTransform, pDamageable)
        {
        }

        public DamageSource(Transform pSource, Transform pWeapon, IDamageable pDamageable)
        {
            this.source = pSource;
            this.weapon = pWeapon;
            this.damageable = pDamageable;
        }

        public static implicit operator bool(DamageSource exists)
        {
            // True only when all three fields are set, so none and any default value convert to
            // false.
            return ((exists.source.IsNotNull() && exists.weapon.IsNotNull()) && (exists.damageable != null));
        }
    }
}
