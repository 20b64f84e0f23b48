/*
 * Describes a full cube with two atlas tiles: one for the Front direction and one shared by all
 * other directions. CFullBlockData draws the cube and calls TexturePosition for each face, while
 * texRect points at the front tile. Settings come from SBlockInfo, with transparent stored as
 * hasEmptySpaces.
 */
namespace CraftingDead
{
    using UnityEngine;

    public sealed class C2TexturesBlockData : CFullBlockData
    {
        private readonly CPosition2 frontTex;

        /// <summary>
        /// Tile for every direction except Front.
        /// </summary>
        private readonly CPosition2 otherTex;

        private readonly CPosition2 spritePos;

        public C2TexturesBlockData(CPosition2 pFrontTex, CPosition2 pOtherTex, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
        {
            this.frontTex = pFrontTex;
            this.otherTex = pOtherTex;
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
                // texRect is built from the front tile, not otherTex. Tile (4, 2) gives origin
                // (0.25, 0.125) and size 0.0625.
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
        /// Only an exact EDirection.Front match picks frontTex; anything else, including Up and
        /// Down, falls to otherTex.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return pDirection == EDirection.Front ? this.frontTex : this.otherTex;
        }
    }
}
