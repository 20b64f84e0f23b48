/*
 * Converts a weapon hit on a hard target into raw damage before the base Damage(int) applies it.
 * Pickaxes deal full damage, hammers half, shovels a quarter, axes and sharp weapons an eighth,
 * and hands and arrows nothing.
 */
namespace CraftingDead
{
    using SolvoTix;
    using System;
    using UnityEngine;

    [Serializable]
    public sealed class CDamageHardHandler : CDamageHandlerBase
    {
        public CDamageHardHandler(short pHealth, short pMaxHealth) : base(pHealth, pMaxHealth)
        {
        }

        public override void Damage(DamageInfo pDamageInfo)
        {
            int damage;
            switch (pDamageInfo.weaponType)
            {
                case EWeaponType.Shovel:
                    // Math.Max keeps each reduced hit at 1 or more: damage 3 divided by 4 is 0,
                    // which is raised to 1.
                    damage = Math.Max(pDamageInfo.damage / 4, 1);
                    break;

                case EWeaponType.Axe:
                case EWeaponType.Sharp:
                    damage = Math.Max(pDamageInfo.damage / 8, 1);
                    break;

                case EWeaponType.Hammer:
                    damage = Math.Max(pDamageInfo.damage / 2, 1);
                    break;

                case EWeaponType.Pickaxe:
                    damage = pDamageInfo.damage;
                    break;

                case EWeaponType.Hand:
                case EWeaponType.Arrow:
                    damage = 0;
                    break;

                default:
                    // Unknown weapon types are logged and deal no damage.
                    CDebug.LogError(pDamageInfo.weaponType + " neni definovany v DamageHandleri");
                    damage = 0;
                    break;
            }
            Damage(damage);
        }
    }
}
