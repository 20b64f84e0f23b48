/*
 * Converts a weapon hit on a wooden target into raw damage, which the base Damage(int) then
 * applies. Axes deal full damage, hammers and sharp weapons half, pickaxes a quarter, shovels an
 * eighth, bare hands exactly 1 and arrows nothing.
 */
namespace CraftingDead
{
    using SolvoTix;
    using System;
    using UnityEngine;

    [Serializable]
    public sealed class CDamageWoodHandler : CDamageHandlerBase
    {
        public CDamageWoodHandler(short pHealth, short pMaxHealth) : base(pHealth, pMaxHealth)
        {
        }

        public override void Damage(DamageInfo pDamageInfo)
        {
            int damage;
            switch (pDamageInfo.weaponType)
            {
                case EWeaponType.Pickaxe:
                    damage = Math.Max(pDamageInfo.damage / 4, 1);
                    break;

                case EWeaponType.Shovel:
                    // Shovel damage 10 gives 10/8 = 1; damage 7 gives 0, which Math.Max lifts to
                    // 1.
                    damage = Math.Max(pDamageInfo.damage / 8, 1);
                    break;

                case EWeaponType.Hammer:
                case EWeaponType.Sharp:
                    damage = Math.Max(pDamageInfo.damage / 2, 1);
                    break;

                case EWeaponType.Axe:
                    damage = pDamageInfo.damage;
                    break;

                case EWeaponType.Hand:
                    damage = 1;
                    break;

                case EWeaponType.Arrow:
                    damage = 0;
                    break;

                default:
                    // Unrecognised weapon types are logged and deal nothing.
                    CDebug.LogError(pDamageInfo.weaponType + " neni definovany v DamageHandleri");
                    damage = 0;
                    break;
            }
            Damage(damage);
        }
    }
}
