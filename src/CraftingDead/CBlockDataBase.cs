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
