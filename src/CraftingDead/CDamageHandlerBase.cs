/*
 * Tracks health against a maximum and reduces it on damage, clamping at zero. Subclasses override
 * Damage(DamageInfo) to turn a weapon hit into the raw damage that reaches Damage(int).
 */
namespace CraftingDead
{
    using SolvoTix;
    using System;
    using UnityEngine;

    [Serializable]
    public abstract class CDamageHandlerBase
    {
        protected CDamageHandlerBase(short pHealth, short pMaxHealth)
        {
            this.health = pHealth;
            this.maxHealth = pMaxHealth;
        }

        public virtual void Damage(DamageInfo pDamageInfo)
        {
            Damage(pDamageInfo.damage);
        }

        public virtual void Die()
        {
            health = 0;
        }

        public virtual void Damage(int pRawDamage)
        {
            // Outside survival mode the hit is replaced by the current health, so any damage kills
            // outright.
            if (CSingleton<CInGameController>.Instance.gameMode != CCraftingDead.EGameMode.SurvivalMode)
            {
                pRawDamage = health;
            }
            health -= (short) pRawDamage;
            if (health < 0)
            {
                health = 0;
            }
        }

        public virtual void GainHealth(int pValue)
        {
            // Capped at maxHealth: health 90 with max 100 gaining 20 ends at 100.
            health = (short) Mathf.Min(health + pValue, this.maxHealth);
        }

        public bool alive
        {
            get
            {
                return (health > 0);
            }
        }

        public bool dead
        {
            get
            {
                return (health <= 0);
            }
        }

        public short health { get; protected set; }

        public short maxHealth { get; private set; }
    }
}
