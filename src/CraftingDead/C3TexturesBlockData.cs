/*
 * Describes a full cube with separate top, side and bottom atlas tiles. CFullBlockData draws the
 * cube and calls TexturePosition for each face, which chooses among the three tiles by direction.
 * texRect uses the side tile, and spriteRect has its own tile. The constructor takes the tiles in
 * up, side, down order and copies the remaining settings from SBlockInfo, storing transparent as
 * hasEmptySpaces.
 */
namespace CraftingDead
{
    using UnityEngine;

    public sealed class C3TexturesBlockData : CFullBlockData
    {
        private readonly CPosition2 upTex;

        /// <summary>
        /// Tile for every direction other than Up and Down.
        /// </summary>
        private readonly CPosition2 sideTex;

        private readonly CPosition2 downTex;

        private readonly CPosition2 spritePos;

        public C3TexturesBlockData(CPosition2 pUpTex, CPosition2 pSideTex, CPosition2 pDownTex, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
        {
            this.upTex = pUpTex;
            this.sideTex = pSideTex;
            this.downTex = pDownTex;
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
                // texRect uses the side tile. Tile (1, 3) maps to origin (0.0625, 0.1875) and size
                // 0.0625.
                Vector2 pos = new Vector2(this.sideTex.x * 0.0625f, this.sideTex.y * 0.0625f);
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
        /// Up and Down have their own tiles. The default branch sends every other direction, Front
        /// included, to sideTex.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            switch (pDirection)
            {
                case EDirection.Up:
                    return this.upTex;
                case EDirection.Down:
                    return this.downTex;
                default:
                    return this.sideTex;
            }
        }
    }
}
