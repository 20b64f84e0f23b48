/*
 * Describes a full cube with a separate atlas tile for each of six named directions: Up, Down,
 * Front, Back, Left and Right. CFullBlockData draws the cube and calls TexturePosition for each
 * face. texRect uses the front tile. Settings come from SBlockInfo, with transparent stored as
 * hasEmptySpaces.
 */
namespace CraftingDead
{
    using UnityEngine;

    public sealed class C6TexturesBlockData : CFullBlockData
    {
        private readonly CPosition2 upTex;

        private readonly CPosition2 downTex;

        private readonly CPosition2 frontTex;

        private readonly CPosition2 backTex;

        private readonly CPosition2 rightTex;

        /// <summary>
        /// Tile returned for EDirection.Left.
        /// </summary>
        private readonly CPosition2 leftTex;

        private readonly CPosition2 spritePos;

        /// <summary>
        /// Parameter order is up, down, front, back, left, right, sprite. Left comes before right
        /// here, even though the fields declare rightTex first, so callers must follow the
        /// parameter list.
        /// </summary>
        public C6TexturesBlockData(CPosition2 pUpTex, CPosition2 pDownText, CPosition2 pFrontTex, CPosition2 pBackTex, CPosition2 pLeftText, CPosition2 pRightTex, CPosition2 pSpriteTex, SBlockInfo pBlockInfo)
        {
            this.upTex = pUpTex;
            this.downTex = pDownText;
            this.frontTex = pFrontTex;
            this.backTex = pBackTex;
            this.leftTex = pLeftText;
            this.rightTex = pRightTex;
            this.spritePos = pSpriteTex;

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
                // texRect uses the front tile; for example, (0, 7) maps to origin (0, 0.4375) and
                // size 0.0625.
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
        /// Each of the six named directions has its own tile. Unlike the 3- and 4-texture blocks,
        /// any other direction value gets CPosition2.zero, the tile at the atlas origin, rather
        /// than a side tile.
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
                case EDirection.Back:
                    return this.backTex;
                case EDirection.Left:
                    return this.leftTex;
                case EDirection.Right:
                    return this.rightTex;
                default:
                    return CPosition2.zero;
            }
        }
    }
}
