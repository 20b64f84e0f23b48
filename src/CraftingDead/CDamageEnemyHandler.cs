/*
 * Applies weapon-dependent damage to an enemy, scaled down by armor and skipped while immortal.
 * Damage(DamageInfo) picks a multiplier by weapon type, passes the result to the armor-aware
 * Damage(int) override, then records who dealt the hit. GainArmor and LoseArmor adjust the armor
 * that formula uses.
 */
namespace CraftingDead
{
    using SolvoTix;
    using System;
    using UnityEngine;

    [Serializable]
    public sealed class CDamageEnemyHandler : CDamageHandlerBase
    {
        public CDamageEnemyHandler(short pHealth, short pMaxHealth, short pArmor, bool pImMortal = false) : base(pHealth, pMaxHealth)
        {
            this.armor = pArmor;
            this.immortal = pImMortal;
        }

        public override void Damage(DamageInfo pDamageInfo)
        {
            int damage;
            switch (pDamageInfo.weaponType)
            {
                case EWeaponType.Hand:
                case EWeaponType.Pickaxe:
                case EWeaponType.Axe:
                case EWeaponType.Hammer:
                case EWeaponType.Arrow:
                    damage = pDamageInfo.damage;
                    break;

                case EWeaponType.Shovel:
                    damage = Math.Max(pDamageInfo.damage / 2, 1);
                    break;

                case EWeaponType.Sharp:
                    // The cast truncates: damage 3 becomes 4, while damage 1 stays 1.
                    damage = (int) (pDamageInfo.damage * 1.5f);
                    break;

                default:
                    CDebug.LogError(pDamageInfo.weaponType + " neni definovany v DamageHandleri");
                    damage = 0;
                    break;
            }
            Damage(damage);
            // Recorded after the health change, even when immortal blocked it.
            this.lastDamageSource = pDamageInfo.source;
        }

        public override void Damage(int pRawDamage)
        {
            // Replaces the base rule entirely, so the game-mode instant kill does not apply to
            // enemies.
            if (!immortal)
            {
                // Armor 25 with raw damage 10 gives 10*100/125 = 8; at the armor cap of 100, the
                // same hit deals 2.
                health -= (short) ((pRawDamage * (125 - armor)) / 125);
                if (health < 0)
                {
                    health = 0;
                }
            }
        }

        public void GainArmor(int pValue)
        {
            armor = (short) Mathf.Min(armor + pValue, 100);
        }

        public void LoseArmor(int pValue)
        {
            armor = (short) Mathf.Max(armor - pValue, 0);
        }

        public short armor { get; private set; }

        public DamageSource lastDamageSource { get; private set; }

        public bool immortal { get; private set; }
    }
}
