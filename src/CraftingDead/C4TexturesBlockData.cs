/*
 * Describes a full cube with its own tiles for top, bottom and front, plus one tile shared by the
 * remaining sides. CFullBlockData draws the geometry and calls TexturePosition for each face to
 * choose a tile. texRect shows the front tile. The constructor order is up, down, front, side,
 * sprite; the settings come from SBlockInfo, with transparent stored as hasEmptySpaces.
 */
namespace CraftingDead
{
    using UnityEngine;

    public sealed class C4TexturesBlockData : CFullBlockData
    {
        private readonly CPosition2 upTex;

        private readonly CPosition2 downTex;

        private readonly CPosition2 frontTex;

        /// <summary>
        /// Tile shared by every direction not matched by Up, Down or Front.
        /// </summary>
        private readonly CPosition2 sideTex;

        private readonly CPosition2 spritePos;

        public C4TexturesBlockData(CPosition2 pUpTex, CPosition2 pDownText, CPosition2 pFrontTex, CPosition2 pSideTex, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
        {
            this.upTex = pUpTex;
            this.downTex = pDownText;
            this.frontTex = pFrontTex;
            this.sideTex = pSideTex;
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
                // texRect uses the front tile; for example, (6, 1) gives origin (0.375, 0.0625)
                // and size 0.0625.
                Vector2 pos = new Vector2(this.frontTex.x * 0.0625f, this.frontTex.y * 0.0625f);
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
        /// Up, Down and Front are matched explicitly. The default branch gives sideTex to every
        /// other direction value.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            switch (pDirection)
            {
                case EDirection.Up:
                    return this.upTex;
                case EDirection.Down:
                    return this.downTex;
                case EDirection.Front:
                    return this.frontTex;
                default:
                    return this.sideTex;
            }
        }
    }
}
