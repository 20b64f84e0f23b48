namespace CraftingDead {
	using UnityEngine;
	using SolvoTix;
	/// <summary>
	/// Shared data for one block kind: flags that drive culling and colliders, and lazily cached
	/// texture and sprite. FaceData methods add nothing by default; subclasses add the faces they
	/// draw.
	/// </summary>
	public abstract class CBlockDataBase {
		public EBlockType type;

		public EBlockCategory category;

		public short maxHealth;
		public bool hasEmptySpaces;
		public bool hasBoxCollider;
		public bool hasMeshCollider;
		public bool hasSameColliderGeometry;
		public bool containsAlpha;
		public float range;

		protected Texture _texture;

		protected Sprite _sprite;

		protected abstract Rect texRect { get; }
		protected abstract Rect spriteRect { get; }

		protected abstract CPosition2 TexturePosition( EDirection pDirection );

		protected CBlockDataBase() {

		}

		/// <summary>
		/// Fetched from the sprite cache on first use and kept, so the in-game controller must
		/// exist before the first read.
		/// </summary>
		public virtual Texture texture {
			get {
				if (this._texture == null) {
					this._texture = CSingleton<CInGameController>.Instance.spriteCache.GetTexture( this.texRect );
				}
				return (this._texture);
			}
		}

		public virtual Sprite sprite {
			get {
				if (this._sprite == null) {
					this._sprite = CSingleton<CInGameController>.Instance.spriteCache.GetSprite( this.spriteRect );
				}
				return (this._sprite);
			}
		}

		/// <summary>
		/// Keeps the category in step with the type; setting type directly would leave the category
		/// stale.
		/// </summary>
		public void SetType( EBlockType pType ) {
			this.type = pType;
			this.category = CConfigBlocks.GetBlockCategory( pType );
		}

		public virtual void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
		}

		public virtual void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
		}

		public virtual void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
		}

		public virtual void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		public virtual void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		public virtual void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		public virtual void FaceDataLeftFrontDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		public virtual void FaceDataLeftBackDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		public virtual void FaceDataRightFrontDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		public virtual void FaceDataRightBackDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		public virtual void FaceDataUpCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		public virtual void FaceDataDownCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		public virtual void FaceDataNorthCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		public virtual void FaceDataSouthCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		public virtual void FaceDataEastCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		public virtual void FaceDataWestCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {

		}

		/// <summary>
		/// The whole tile of the direction's texture; corners in the order bottom-left, top-left,
		/// top-right, bottom-right, the order the faces list their vertices.
		/// </summary>
		protected void FaceUVs(EDirection pDirection, out Vector2 pBotLeft, out Vector2 pTopLeft, out Vector2 pTopRight, out Vector2 pBotRight) {
			this.TileUVs(pDirection, 0F, 0F, 1F, 1F, out pBotLeft, out pTopLeft, out pTopRight, out pBotRight);
		}

		/// <summary>
		/// Full width, half height: the bottom half of the tile, or the top half when pBottomHalf
		/// is false. For faces half a block high.
		/// </summary>
		protected void FaceHalfVerticalUVs(EDirection pDirection, out Vector2 pBotLeft, out Vector2 pTopLeft, out Vector2 pTopRight, out Vector2 pBotRight, bool pBottomHalf) {
			float bottom = pBottomHalf ? 0F : 0.5F;
			this.TileUVs(pDirection, 0F, bottom, 1F, bottom + 0.5F, out pBotLeft, out pTopLeft, out pTopRight, out pBotRight);
		}

		/// <summary>
		/// Full height, half width: the left half of the tile, or the right half when pRightHalf is
		/// set. For faces half a block wide.
		/// </summary>
		protected void FaceHalfHorizontalUVs(EDirection pDirection, out Vector2 pBotLeft, out Vector2 pTopLeft, out Vector2 pTopRight, out Vector2 pBotRight, bool pRightHalf = false) {
			float left = pRightHalf ? 0.5F : 0F;
			this.TileUVs(pDirection, left, 0F, left + 0.5F, 1F, out pBotLeft, out pTopLeft, out pTopRight, out pBotRight);
		}

		/// <summary>
		/// One quarter of the tile: the right or left half across, the bottom or top half up.
		/// </summary>
		protected void FaceQuarterUVs(EDirection pDirection, out Vector2 pBotLeft, out Vector2 pTopLeft, out Vector2 pTopRight, out Vector2 pBotRight, bool pRightHalf, bool pBottomHalf) {
			float left = pRightHalf ? 0.5F : 0F;
			float bottom = pBottomHalf ? 0F : 0.5F;
			this.TileUVs(pDirection, left, bottom, left + 0.5F, bottom + 0.5F, out pBotLeft, out pTopLeft, out pTopRight, out pBotRight);
		}

		/// <summary>
		/// Half the tile cut along a diagonal. The cut-off corner is right or left and top or
		/// bottom as the first two flags say; the triangle keeps the opposite corner, where its
		/// right angle is. Corners come as that right-angle corner, its neighbour across, its
		/// neighbour up or down; pReversed gives them in the opposite order, for the mirrored face.
		/// </summary>
		protected void FaceTriangleUVs(EDirection pDirection, out Vector2 pFirst, out Vector2 pSecond, out Vector2 pThird, bool pCutRight, bool pCutTop, bool pReversed) {
			Vector2 botLeft, topLeft, topRight, botRight;
			this.FaceUVs(pDirection, out botLeft, out topLeft, out topRight, out botRight);
			// The right angle sits opposite the cut corner: its x is the cut corner's other side,
			// and so is its y.
			float cornerX = pCutRight ? botLeft.x : botRight.x;
			float acrossX = pCutRight ? botRight.x : botLeft.x;
			float cornerY = pCutTop ? botLeft.y : topLeft.y;
			float verticalY = pCutTop ? topLeft.y : botLeft.y;
			Vector2 corner = new Vector2(cornerX, cornerY);
			Vector2 across = new Vector2(acrossX, cornerY);
			Vector2 vertical = new Vector2(cornerX, verticalY);
			pFirst = pReversed ? vertical : corner;
			pSecond = across;
			pThird = pReversed ? corner : vertical;
		}

		/// <summary>
		/// Corners of a part of the direction's tile; the part is given in fractions of the tile
		/// (0..1). The atlas is a 16x16 grid, so a tile is 0.0625 wide and tile (x, y) starts at
		/// (x * 0.0625, y * 0.0625).
		/// </summary>
		void TileUVs(EDirection pDirection, float pLeft, float pBottom, float pRight, float pTop, out Vector2 pBotLeft, out Vector2 pTopLeft, out Vector2 pTopRight, out Vector2 pBotRight) {
			CPosition2 tile = this.TexturePosition(pDirection);
			float u = tile.x * 0.0625F;
			float v = tile.y * 0.0625F;
			pBotLeft = new Vector2(u + pLeft * 0.0625F, v + pBottom * 0.0625F);
			pTopLeft = new Vector2(u + pLeft * 0.0625F, v + pTop * 0.0625F);
			pTopRight = new Vector2(u + pRight * 0.0625F, v + pTop * 0.0625F);
			pBotRight = new Vector2(u + pRight * 0.0625F, v + pBottom * 0.0625F);
		}

		/// <summary>
		/// Settings for one block kind. The setters work on a copy and return it, so chain them and
		/// use the result; calling one alone changes nothing.
		/// </summary>
		public struct SBlockInfo {
			public short maxHealth;
			public bool hasBoxCollider;
			public bool hasMeshCollider;
			public bool hasSameColliderGeometry;
			public bool transparent; 
			public bool containsAlpha;
			public float range;

			/// <summary>
			/// Defaults: collider matches the visible mesh, no box collider, opaque, range 9, no
			/// alpha.
			/// </summary>
			public SBlockInfo( short pMaxHealth, bool pHasMeshCollider, bool pHasSameColliderGeometry = true, bool pHasBoxCollider = false, bool pTransparent = false, float pRange = 9F, bool pContainsAlpha = false ) {
				this.maxHealth = pMaxHealth;
				this.hasMeshCollider = pHasMeshCollider;
				this.hasSameColliderGeometry = pHasSameColliderGeometry;
				this.hasBoxCollider = pHasBoxCollider;
				this.transparent = pTransparent;
				this.containsAlpha = pContainsAlpha;
				this.range = pRange;
			}

			public SBlockInfo Health( short pMaxHealth ) {
				this.maxHealth = pMaxHealth;
				return (this);
			}

			public SBlockInfo HasMeshCollider( bool pHasMeshCollider ) {
				this.hasMeshCollider = pHasMeshCollider;
				return (this);
			}

			public SBlockInfo HasSameColliderGeometry( bool pHasSameColliderGeometryCollider ) {
				this.hasSameColliderGeometry = pHasSameColliderGeometryCollider;
				return (this);
			}

			public SBlockInfo HasBoxCollider( bool pHasBoxCollider ) {
				this.hasBoxCollider = pHasBoxCollider;
				return (this);
			}

			public SBlockInfo Transparent( bool pTransparent ) {
				this.transparent = pTransparent;
				return (this);
			}

			public SBlockInfo Range( float pRange ) {
				this.range = pRange;
				return (this);
			}

			public SBlockInfo ContainsAlpha( bool pContainsAlpha ) {
				this.containsAlpha = pContainsAlpha;
				return (this);
			}
		}
	}
}
