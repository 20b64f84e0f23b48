/*
 * Describes an object that took a hit through up to three references to it.
 */
namespace CraftingDead
{
    using UnityEngine;

    public struct DamagedObjectInfo
    {
        public IDamageable damageable;
        public GameObject gameObject;
        public CDamageHandlerBase damageHandler;
        public static readonly DamagedObjectInfo none = new DamagedObjectInfo { damageable = null, gameObject = null, damageHandler = null };
        public static implicit operator bool(DamagedObjectInfo exists)
        {
            // True when any one of the three is set; only none or an all-empty value is false.
            return (((exists.damageable != null) || (exists.damageHandler != null)) || exists.gameObject.IsNotNull());
        }
    }
}
