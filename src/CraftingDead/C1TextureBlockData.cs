/*
 * Describes a full cube that uses one 16x16 atlas tile on every face. The cube geometry comes from
 * CFullBlockData, which asks TexturePosition for each face's tile. The constructor copies per-type
 * settings from SBlockInfo, with transparent stored as hasEmptySpaces.
 */
namespace CraftingDead
{
    using UnityEngine;

    public sealed class C1TextureBlockData : CFullBlockData
    {
        /// <summary>
        /// Tile in grid units used for all six faces.
        /// </summary>
        private readonly CPosition2 texPos;
        
        private readonly CPosition2 spritePos;

        public C1TextureBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
        {
            this.texPos = pTexPos;
            this.spritePos = pSpritePos;

            this.maxHealth = pBlockInfo.maxHealth;
            this.hasBoxCollider = pBlockInfo.hasBoxCollider;
            this.hasMeshCollider = pBlockInfo.hasMeshCollider;
            this.hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            this.hasEmptySpaces = pBlockInfo.transparent;
            this.containsAlpha = pBlockInfo.containsAlpha;
            this.range = pBlockInfo.range;
        }

        protected override Rect texRect
        {
            get
            {
                // Tile times 1/16 gives the UV origin; for example, (15, 15) gives (0.9375,
                // 0.9375), the last cell of the atlas.
                Vector2 pos = new Vector2(this.texPos.x * 0.0625f, this.texPos.y * 0.0625f);
                return new Rect(pos, Vector2.one * 0.0625f);
            }
        }

        protected override Rect spriteRect
        {
            get
            {
                Vector2 pos = new Vector2(this.spritePos.x * 0.0625f, this.spritePos.y * 0.0625f);
                return new Rect(pos, Vector2.one * 0.0625f);
            }
        }

        /// <summary>
        /// Returns the same tile for any pDirection.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return this.texPos;
        }
    }
}
