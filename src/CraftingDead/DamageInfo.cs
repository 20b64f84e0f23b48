/*
 * Carries one hit: its damage amount, weapon type, force and who dealt it.
 */
namespace CraftingDead
{
    using System;
    using UnityEngine;

    [Serializable]
    public struct DamageInfo
    {
        public int damage;
        public EWeaponType weaponType;
        public float force;
        public DamageSource source;
        public DamageInfo(int pDamage, EWeaponType pWeaponType, float pForce = 0f, DamageSource? pSource = null)
        {
            this.damage = pDamage;
            this.weaponType = pWeaponType;
            this.force = pForce;
            // A missing source becomes DamageSource.none, which converts to false.
            this.source = pSource.HasValue ? pSource.Value : CraftingDead.DamageSource.none;
        }
    }
}
