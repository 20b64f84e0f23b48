/*
 * Converts a weapon hit on a soft target into raw damage, which the base Damage(int) then applies.
 * Shovels deal full damage, pickaxes half, hammers and sharp weapons a quarter, axes an eighth,
 * bare hands exactly 1 and arrows nothing.
 */
namespace CraftingDead
{
    using SolvoTix;
    using System;
    using UnityEngine;

    [Serializable]
    public sealed class CDamageSoftHandler : CDamageHandlerBase
    {
        public CDamageSoftHandler(short pHealth, short pMaxHealth) : base(pHealth, pMaxHealth)
        {
        }

        public override void Damage(DamageInfo pDamageInfo)
        {
            int damage;
            switch (pDamageInfo.weaponType)
            {
                case EWeaponType.Pickaxe:
                    // The floor of 1 means a pickaxe hit of 1 still deals 1 rather than 0.
                    damage = Math.Max(pDamageInfo.damage / 2, 1);
                    break;

                case EWeaponType.Axe:
                    damage = Math.Max(pDamageInfo.damage / 8, 1);
                    break;

                case EWeaponType.Hammer:
                case EWeaponType.Sharp:
                    damage = Math.Max(pDamageInfo.damage / 4, 1);
                    break;

                case EWeaponType.Shovel:
                    damage = pDamageInfo.damage;
                    break;

                case EWeaponType.Hand:
                    // Fixed at 1 whatever the incoming damage.
                    damage = 1;
                    break;

                case EWeaponType.Arrow:
                    damage = 0;
                    break;

                default:
                    CDebug.LogError(pDamageInfo.weaponType + " neni definovany v DamageHandleri");
                    damage = 0;
                    break;
            }
            Damage(damage);
        }
    }
}
