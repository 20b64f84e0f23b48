/*
 * One shared handler that starts at short.MaxValue health and whose Damage overloads ignore every
 * hit.
 */
namespace CraftingDead
{
    using UnityEngine;

    public class CDamageImmortalHandler : CDamageHandlerBase
    {
        /// <summary>
        /// Shared by all users, so calling the inherited Die on it changes health for each of them.
        /// </summary>
        public static CDamageImmortalHandler sharedInstance = new CDamageImmortalHandler();

        protected CDamageImmortalHandler() : base(short.MaxValue, short.MaxValue)
        {
        }

        public override void Damage(DamageInfo pDamageInfo)
        {
        }

        public override void Damage(int pRawDamage)
        {
        }
    }
}
