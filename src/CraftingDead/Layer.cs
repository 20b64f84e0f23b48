/*
 * Resolves named Unity layers to indices once, when the static fields are initialised, and builds
 * physics bit masks from them. Each mask sets bit n for layer n, and the combined masks OR those
 * bits together; the arrow's ray cast, for example, tests against ProjectileCollision.
 */
#region USINGS

using UnityEngine;

#endregion

namespace CraftingDead
{
    public static class Layer
    {
        #region VARIABLES

        /// <summary>
        /// NameToLayer returns -1 for a layer name that is not defined in the project.
        /// </summary>
        public static int Default = LayerMask.NameToLayer("Default");
        public static int UI = LayerMask.NameToLayer("UI");
        public static int IgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
        public static int Chunk = LayerMask.NameToLayer("Chunk");
        public static int NPC = LayerMask.NameToLayer("NPC");
        public static int NPCDead = LayerMask.NameToLayer("NPCDead");
        public static int ShootCollider = LayerMask.NameToLayer("ShootCollider");
        public static int Player = LayerMask.NameToLayer("Player");

        #endregion
    }

    public static class LayerMasks
    {
        #region VARIABLES

        /// <summary>
        /// A layer index of 9 would give 1 &lt;&lt; 9 = 512.
        /// </summary>
        public static int ShootCollider = 1 << Layer.ShootCollider;
        public static int Chunk = 1 << Layer.Chunk;
        public static int NPC = 1 << Layer.NPC;
        public static int Player = 1 << Layer.Player;

        /// <summary>
        /// These combined masks read the single-layer fields above them, and static initialisers
        /// run in text order, so they must stay declared after those fields.
        /// </summary>
        public static int ProjectileCollision = ShootCollider | Chunk | Player;
        public static int Collidable = Chunk | NPC | Player;
        public static int NotPlayer = Chunk | NPC;
        public static int NotNPC = Chunk | Player;
        public static int Living = NPC | Player;
        /// <summary>
        /// int.MaxValue sets bits 0 to 30, so layer 31 is not included.
        /// </summary>
        public static int All = int.MaxValue;

        #endregion
    }
}
