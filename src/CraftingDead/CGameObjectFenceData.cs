/*
 * Fence block data that loads one model component per connection shape from prefabs;
 * CBlock.SetFenceDirection chooses among them by the value from the world's fence check. The
 * shorter constructor treats the fence as a single cell at the origin with main index 0.
 */
namespace CraftingDead {
	using UnityEngine;
	public sealed class CGameObjectFenceData : CGameObjectBlockData {
		public CGameObjectFenceData(  CPosition2 pSpritePos, CPosition2 pTexturePos, string pNoSide, string pOneSide, string pTwoSides,
                                      string pThreeSides, string pFourSides, string pTwoSides90, 
                                      CBlockDataBase.SBlockInfo pBlockInfo, CPosition3[] pBbockPositions, int pMainBlockIndex = 0 )
            : base( pSpritePos, pTexturePos, pNoSide, pBlockInfo, pBbockPositions, pMainBlockIndex ) {
			// Each name is loaded from the Prefabs resources folder, and the base also receives
			// the no-side name. Loading happens once, when the data is built, so every fence block
			// of this type shares these six components.
			this.NoSide = Resources.Load<GameObject>( "Prefabs/" + pNoSide ).GetComponent<CGameObjectComponent>();
			this.OneSide = Resources.Load<GameObject>( "Prefabs/" + pOneSide ).GetComponent<CGameObjectComponent>();
			this.TwoSide = Resources.Load<GameObject>( "Prefabs/" + pTwoSides ).GetComponent<CGameObjectComponent>();
            this.ThreeSide = Resources.Load<GameObject>("Prefabs/" + pThreeSides).GetComponent<CGameObjectComponent>();
            this.FourSide = Resources.Load<GameObject>("Prefabs/" + pFourSides).GetComponent<CGameObjectComponent>();
            this.TwoSide90 = Resources.Load<GameObject>("Prefabs/" + pTwoSides90).GetComponent<CGameObjectComponent>();
        }

        public CGameObjectFenceData(CPosition2 pSpritePos, CPosition2 pTexturePos, string pNoSide, string pOneSide, string pTwoSides,
                                                 string pThreeSides, string pFourSides, string pTwoSides90,
                                                 CBlockDataBase.SBlockInfo pBlockInfo)
                   : this( pSpritePos, pTexturePos, pNoSide, pOneSide, pTwoSides, pThreeSides, pFourSides, pTwoSides90, 
                            pBlockInfo, new CPosition3[] { CPosition3.zero }, 0 ) {
        }

        /// <summary>
        /// Set only by the constructor, and read as shared model sources rather than per-block
        /// instances.
        /// </summary>
        public CGameObjectComponent NoSide { get; private set; }
        public CGameObjectComponent OneSide { get; private set; }
        public CGameObjectComponent TwoSide { get; private set; }
        public CGameObjectComponent ThreeSide { get; private set; }
        public CGameObjectComponent FourSide { get; private set; }
        public CGameObjectComponent TwoSide90 { get; private set; }
	}
}
