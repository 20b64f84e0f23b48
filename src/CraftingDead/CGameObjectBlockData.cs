/*
 * Describes a block drawn with a prefab loaded from Resources instead of atlas-built faces; the
 * atlas tiles serve texRect and spriteRect. The block can cover several cells: blockPositions
 * lists them and mainBlockPosition is one chosen entry. The constructor copies settings from
 * SBlockInfo but not containsAlpha.
 */
namespace CraftingDead
{
    using UnityEngine;

    public class CGameObjectBlockData : CBlockDataBase
    {
        private readonly CPosition2 texturePos;

        private readonly CPosition2 spritePos;

        /// <summary>
        /// pSpritePos comes before pTexturePos here, the reverse of the other block types. A null
        /// pBbockPositions, or a pMainBlockIndex outside its bounds, throws at the
        /// mainBlockPosition assignment.
        /// </summary>
        public CGameObjectBlockData(CPosition2 pSpritePos, CPosition2 pTexturePos, string pPrefabName, SBlockInfo pBlockInfo, CPosition3[] pBbockPositions, int pMainBlockIndex = 0)
        {
            this.spritePos = pSpritePos;
            this.texturePos = pTexturePos;

            // The path is "Prefabs/" plus the name. If nothing loads, gameObject is null and
            // gameObjectComponent keeps its default.
            this.gameObject = Resources.Load<GameObject>("Prefabs/" + pPrefabName);

            if (this.gameObject != null)
            {
                // This runs only when the prefab loaded. The result can still be null if the
                // prefab lacks a CGameObjectComponent.
                this.gameObjectComponent = this.gameObject.GetComponent<CGameObjectComponent>();
            }

            this.maxHealth = pBlockInfo.maxHealth;
            this.hasBoxCollider = pBlockInfo.hasBoxCollider;
            this.hasMeshCollider = pBlockInfo.hasMeshCollider;
            this.hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            this.hasEmptySpaces = pBlockInfo.transparent;
            this.range = pBlockInfo.range;

            this.blockPositions = pBbockPositions;
            this.mainBlockPosition = this.blockPositions[pMainBlockIndex];
        }

        /// <summary>
        /// Single-cell form: one position at CPosition3.zero, which also becomes mainBlockPosition.
        /// </summary>
        public CGameObjectBlockData(CPosition2 pSpritePos, CPosition2 pTexturePos, string pPrefabName, SBlockInfo pBlockInfo)
            : this(pSpritePos, pTexturePos, pPrefabName, pBlockInfo, new[] { CPosition3.zero })
        {
        }

        public GameObject gameObject { get; private set; }

        public CGameObjectComponent gameObjectComponent { get; private set; }

        /// <summary>
        /// The array reference is stored as passed, so changes the caller makes to it later are
        /// visible here.
        /// </summary>
        public readonly CPosition3[] blockPositions;

        public readonly CPosition3 mainBlockPosition;

        protected override Rect texRect
        {
            get
            {
                Vector2 pos = new Vector2(this.texturePos.x * 0.0625f, this.texturePos.y * 0.0625f);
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
        /// Returns the same tile for every direction.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return this.texturePos;
        }
    }
}
