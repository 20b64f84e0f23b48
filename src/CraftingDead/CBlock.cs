/*
 * Represents one cell of a chunk: its fixed local coordinates, its current type with shared block
 * data, and the mesh and collider it contributes. Placement goes through SetBlock, which sends
 * fences and torches to orientation helpers around SetBlockInternal's data swap; damage and
 * removal reach the chunk through GetDamage and Remove. Blocks spanning several cells link through
 * a CMultipleBlocksData record, and linked cells take texture, the empty-space answer and the
 * damage handler from their parent. SetBlockData is the per-block step of chunk mesh building:
 * group cells, model blocks and cube blocks take separate paths, and each adds its box collider at
 * most once.
 */
namespace CraftingDead {
	using System.Collections.Generic;
	using UnityEngine;
	using SolvoTix;
	public class CBlock : IDamageable {
		/// <summary>
		/// Set once the chunk has been asked for a box collider at this cell; SetEmpty reads it to
		/// remove that collider, and SetBlockData reads it so a rebuild does not add a second one.
		/// </summary>
		protected bool hasBoxCollider;

		/// <summary>
		/// Null for single-cell blocks; otherwise holds this cell's group parent and the next cell
		/// in the chain that Remove walks.
		/// </summary>
		protected CMultipleBlocksData multipleBlocks;

		public readonly CChunk chunk;

		/// <summary>
		/// Coordinates inside the chunk; GetBlockWithRotation treats 0 to CHUNK_SIZE - 1 as in
		/// range.
		/// </summary>
		public readonly short x, y, z;

		public EBlockType type;

		public CBlockDataBase blockData;

		public SDirectionInfo directions;

		/// <summary>
		/// For model-backed blocks, the component whose shared mesh ImportDataFromModel copies;
		/// fences replace it with a variant chosen from their neighbours.
		/// </summary>
		public CGameObjectComponent gameObjectComponent;

		/// <summary>
		/// Created lazily by DamageHandler, or eagerly when SetBlock gets a health; cleared
		/// whenever the data changes, so the next read builds one for the new type.
		/// </summary>
		CDamageHandlerBase damageHandler;

		public CBlock(CChunk pChunk, short x, short y, short z) {
			this.chunk = pChunk;
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public bool isSpikes { get { return (CConfigBlocks.IsBlockSpikes(this.type)); } }

		public SBlockInfo blockInfo {
			get {
				// Health comes from the health property, so taking this snapshot never forces a
				// damage handler to be created.
				return (new SBlockInfo(this.type, this.directions.blockDirection, this.directions.textureDirection, this.directions.blockRotationX, this.directions.blockRotationZ, this.health));
			}
		}

		public WeaponInfo weaponInfo {
			get {
				return (CConfigWeapons.GetWeaponInfo(this.type));
			}
		}

		public CPosition3 localPosition { get { return (new CPosition3(this.x, this.y, this.z)); } }
		public Vector3 localVector { get { return (new Vector3(this.x, this.y, this.z)); } }

		public CPosition3 globalPosition {
			get {
				// Adds the local offset to the chunk origin; for example, chunk at (32,0,16) and
				// block (3,5,1) give (35,5,17).
				CPosition3 result = this.chunk.position;
				result.x += this.x;
				result.y += this.y;
				result.z += this.z;
				return (result);
			}
		}
		/// <summary>
		/// Uses the chunk's transform rather than its grid position, so the result follows the
		/// scene object's actual placement.
		/// </summary>
		public Vector3 globalVector { get { return (this.chunk.transform.position + new Vector3(this.x, this.y, this.z)); } }

		public CBlock parentBlock {
			get {
				if (this.multipleBlocks == null) { return (null); }
				return (this.multipleBlocks.parentBlock);
			}
		}

		public CDamageHandlerBase DamageHandler {
			get {
				// The first read builds a handler at full health from blockData, so blockData must
				// already be set, as it is for any cell holding a block.
				if (this.damageHandler == null) {
					this.AssignDamageHandler(this.blockData.maxHealth);
				}
				return (this.damageHandler);
			}
		}

		/// <summary>
		/// Reads without creating a handler: a block never damaged reports its data's maxHealth.
		/// </summary>
		protected short health { get { return (this.damageHandler == null ? this.blockData.maxHealth : this.damageHandler.health); } }

		public bool alive { get { return (this.DamageHandler.alive); } }
		public bool dead { get { return (this.DamageHandler.dead); } }

		public bool empty { get { return (this.type == EBlockType.None); } }
		public bool nonEmpty { get { return (this.type != EBlockType.None); } }

		public bool hasEmptySpaces {
			get {
				// Cells of a multi-cell group answer from their parent's data rather than their
				// own.
				if (this.multipleBlocks != null && this.multipleBlocks.parentBlock != null) {
					return (this.multipleBlocks.parentBlock.blockData.hasBoxCollider);
				}
				return (this.blockData.hasEmptySpaces);
			}
		}

		public Texture texture {
			get {
				if (this.multipleBlocks != null && this.multipleBlocks.parentBlock != null) {
					return (this.multipleBlocks.parentBlock.blockData.texture);
				}
				return (this.blockData.texture);
			}
		}

		public override string ToString() {
			return ("CBlock, type: " + this.type + ", local: " + this.localPosition + ", chunk: " + this.chunk.position);
		}

		/// <summary>
		/// The collider is removed first, while the flag still records that one exists; then every
		/// reference is cleared so the cell matches a fresh None block.
		/// </summary>
		public void SetEmpty() {
			if (this.hasBoxCollider) {
				this.chunk.RemoveBoxCollider(this.localPosition);
			}
			this.type = EBlockType.None;
			this.blockData = null;
			this.multipleBlocks = null;
			this.hasBoxCollider = false;
            this.gameObjectComponent = null;
			this.damageHandler = null;
		}

		/// <summary>
		/// Stores the directions, swaps in the new data, then applies per-type orientation: torches
		/// may tilt and add a light through the thread manager's InvokeMain, and fences pick a
		/// connection model.
		/// </summary>
		public void SetBlock(CBlockDataBase pBlockData, SDirectionInfo pDirections, ESource pSource, short pHealth = 0) {
		    int fenceDirection = 0;

			if (pBlockData.type == EBlockType.Fence01) {
				CInGameController inGameController = CSingleton<CInGameController>.Instance;
				// Computed before the data swap because the call may rewrite pDirections by ref,
				// and those directions are stored next; the result picks the fence model only
				// after SetBlockInternal has loaded the fence data.
				fenceDirection = inGameController.world.ComputeFenceDirection( this.globalPosition, ref pDirections, false );
			}
			this.directions = pDirections;
			this.SetBlockInternal( pBlockData );
			switch (pBlockData.type) {
				case EBlockType.Torch:
					// Only player or NPC placement tilts the torch toward the aimed wall; other
					// sources keep the directions passed in.
					if (pSource == ESource.PlayerOrNPC) {
						this.SetTorchDirection();
					}
					CSingleton<CCraftingDead>.Instance.threadManager.InvokeMain(() => {
						this.chunk.AddLight( this.localPosition );
					});
					break;
                case EBlockType.Fence01:
				    this.SetFenceDirection( fenceDirection );
				    break;
			}
			// A positive health restores a damaged state; zero leaves the handler unset, so it is
			// built at full health on first use. Placeholder cells never get one here.
			if (pHealth > 0 && this.type != EBlockType.Placeholder) {
				this.AssignDamageHandler(pHealth);
			}
		}

		public void SetBlock(EBlockType pBlockType) {
			this.SetBlockInternal(CConfigBlocks.GetBlockData(pBlockType));
		}

		/// <summary>
		/// Resetting the handler keeps it matched to the new type. gameObjectComponent is only
		/// overwritten for model-backed data; for other data the previous value stays.
		/// </summary>
		void SetBlockInternal(CBlockDataBase pBlockData) {
			this.type = pBlockData.type;
			this.blockData = pBlockData;
			this.damageHandler = null;
			CGameObjectBlockData gameObjectBlockData = pBlockData as CGameObjectBlockData;
			if (gameObjectBlockData != null) {
				this.gameObjectComponent = gameObjectBlockData.gameObjectComponent;
			}
		}

		/// <summary>
		/// Checks back, right, forward, then left, and tilts toward the first neighbour that has no
		/// model, no empty spaces, and is also the block the hand picker aims at. Back and forward
		/// tilt about X (R45, R315), right and left about Z. If none match, the torch keeps its
		/// rotations and faces Front.
		/// </summary>
		void SetTorchDirection() {
            CPosition3 position = this.globalPosition;
			CInGameController inGameController = CSingleton<CInGameController>.Instance;
			CPosition3 aimedBlockPos = inGameController.handPicker.AimedBlockPos;
			this.directions.blockDirection = EDirection.Front;
			CBlock block;
            block = inGameController.world.GetBlock( position + CPosition3.back, true );
			if (block != null && block.gameObjectComponent == null && block.hasEmptySpaces == false && aimedBlockPos == position + CPosition3.back) {
				this.directions.blockRotationX = ERotation.R45;
			} else {
				block = inGameController.world.GetBlock( position + CPosition3.right, true );
				if (block != null && block.gameObjectComponent == null && block.hasEmptySpaces == false && aimedBlockPos == position + CPosition3.right) {
					this.directions.blockRotationZ = ERotation.R45;
				} else {
					block = inGameController.world.GetBlock( position + CPosition3.forward, true );
					if (block != null && block.gameObjectComponent == null && block.hasEmptySpaces == false && aimedBlockPos == position + CPosition3.forward) {
						this.directions.blockRotationX = ERotation.R315;
					} else {
						block = inGameController.world.GetBlock( position + CPosition3.left, true );
						if (block != null && block.gameObjectComponent == null && block.hasEmptySpaces == false && aimedBlockPos == position + CPosition3.left) {
							this.directions.blockRotationZ = ERotation.R315;
						}
					}
				}
			}
		}

	    /// <summary>
	    /// Any value without a case below, including 0, leaves gameObjectComponent as
	    /// SetBlockInternal set it. The casts require blockData to be fence data, which holds
	    /// because this is only reached for Fence01.
	    /// </summary>
	    void SetFenceDirection(int pDirection) {
	        switch (pDirection) {
	            case 1 : { //one side
	                    this.gameObjectComponent = ((CGameObjectFenceData)this.blockData).OneSide;
                        break;
	                }
	            case 2: { //two sides
	                    this.gameObjectComponent = ((CGameObjectFenceData)this.blockData).TwoSide;
                        break;
	                }
	            case 3: { //three sides
	                    this.gameObjectComponent = ((CGameObjectFenceData)this.blockData).ThreeSide;
                        break;
	                }
	            case 4: { //four sides
	                    this.gameObjectComponent = ((CGameObjectFenceData)this.blockData).FourSide;
                        break;
	                }
	            case 5: { //two sides matching 90 degree
	                    this.gameObjectComponent = ((CGameObjectFenceData)this.blockData).TwoSide90;
                        break;
	                }
	        }
	    }

		/// <summary>
		/// Logs an error if the cell was already linked into a group, then detaches it either way.
		/// </summary>
		public void SetSingleObject() {
            if( this.multipleBlocks != null ) {
                Debug.LogError( this.multipleBlocks );
            }
            this.multipleBlocks = null;
		}

		/// <summary>
		/// An existing link is logged and replaced. Linking must come before a damage handler
		/// exists, since ReceiveDamageHandler checks the link only when it builds one.
		/// </summary>
		public void SetMultiObject(CBlock pParent, CBlock pNext) {
            if (this.multipleBlocks != null) {
                Debug.LogError( this.multipleBlocks );
            }
            this.multipleBlocks = new CMultipleBlocksData(pParent, pNext);
		}

		void AssignDamageHandler(short pHealth) {
			this.damageHandler = this.ReceiveDamageHandler(pHealth);
		}

		/// <summary>
		/// Group cells share the parent's handler object, created on the parent if needed, so
		/// damage to any cell counts against one health pool, and pHealth is ignored. Otherwise the
		/// damage type picks the handler: DamageNone shares one immortal instance across all such
		/// blocks, and types without a case fall to the soft handler.
		/// </summary>
		CDamageHandlerBase ReceiveDamageHandler(short pHealth) {
			if (this.multipleBlocks != null && this.multipleBlocks.parentBlock != null) {
				return (this.multipleBlocks.parentBlock.DamageHandler);
			}
			switch (CConfigBlocks.GetDamageType(this.type)) {
				case EDamageType.DamageWood:
					return (new CDamageWoodHandler(pHealth, this.blockData.maxHealth));
				case EDamageType.DamageHard:
					return (new CDamageHardHandler(pHealth, this.blockData.maxHealth));
				case EDamageType.DamageNone:
					return (CDamageImmortalHandler.sharedInstance);
				default:
					return (new CDamageSoftHandler(pHealth, this.blockData.maxHealth));
			}
		}

		/// <summary>
		/// The chunk is marked for saving after every hit, dead or not; a dead block is removed as
		/// if by a player or NPC, and true is returned.
		/// </summary>
		public bool GetDamage(DamageInfo pDamageInfo) {
            this.DamageHandler.Damage(pDamageInfo);
            this.chunk.SaveNext(); 
            if (this.DamageHandler.dead) {
                this.Remove(ESource.PlayerOrNPC);
                return true;
            }
            return false;
		}

		/// <summary>
		/// Each cell recurses into its next link before asking the chunk to remove itself, so a
		/// chain A→B→C is removed as C, then B, then A.
		/// </summary>
		public void Remove(ESource pSource) {
			if (this.multipleBlocks != null && this.multipleBlocks.nextBlock != null) {
				this.multipleBlocks.nextBlock.Remove(pSource);
			}
			this.chunk.RemoveBlock(this.localPosition, pSource);
		}

		/// <summary>
		/// Group cells add no mesh and only get a box collider when the parent's data wants one.
		/// Weapon models are parented into the chunk as scene objects at their cell; other models
		/// copy their mesh into pMeshData, and cube blocks emit faces.
		/// </summary>
		public void SetBlockData(CMeshData pMeshData, SNeighboursInfo pChunkNeighbours) {
			if (this.parentBlock != null) {
				if (this.parentBlock.blockData.hasBoxCollider && this.hasBoxCollider == false) {
					this.CreateBoxCollider(true);
				}
			} else if (this.blockData is CGameObjectBlockData) {
			    if (this.blockData.category == EBlockCategory.Weapon) {
			        this.gameObjectComponent.gameObject.layer = this.chunk.gameObject.layer;
                    // With worldPositionStays false, the local position set next places the object
                    // at the cell's integer offset inside the chunk.
                    this.gameObjectComponent.transform.SetParent(this.chunk.transform, false);
			        this.gameObjectComponent.transform.localPosition = this.localVector;
			    } else {
				    // The mesh collider flag decides whether copied vertices also go to the
				    // collider lists, and it is reused as the box collider flag.
				    bool generateCollider = this.blockData.hasMeshCollider;
				    this.ImportDataFromModel( pMeshData, generateCollider );
				    if (this.blockData.hasBoxCollider && this.hasBoxCollider == false) {
					    this.CreateBoxCollider( generateCollider );
				    }
			    }
			} else {
				this.CreateGraphicsData(pMeshData, pChunkNeighbours);
				if (this.blockData.hasBoxCollider && this.hasBoxCollider == false) {
					this.CreateBoxCollider(true);
				}
			}
		}

		void CreateBoxCollider(bool pHasTrigger) {
			this.chunk.CreateBoxCollider(this.x, this.y, this.z, pHasTrigger);
			this.hasBoxCollider = true;
		}

        /// <summary>
        /// Turns a unit offset by the block's facing (yaw 90, 180 or 270 for Right, Back, Left) and
        /// its X and Z tilts, adds the cell position, then looks the cell up in this chunk or one
        /// step into a neighbour chunk. Example: facing Right with no tilt, offset (0,0,1) yaws to
        /// (1,0,0), so the east neighbour is checked.
        /// </summary>
        CBlock GetBlockWithRotation(int offsetX, int offsetY, int offsetZ, SNeighboursInfo pChunkNeighbours) {
			CPosition3 local;
			switch (this.directions.blockDirection) {
				case EDirection.Right:
					local = (CPosition3)(Quaternion.Euler(new Vector3((int)this.directions.blockRotationX, 90F, (int)this.directions.blockRotationZ)) * new Vector3(offsetX, offsetY, offsetZ));
					break;
				case EDirection.Back:
					local = (CPosition3)(Quaternion.Euler(new Vector3((int)this.directions.blockRotationX, 180F, (int)this.directions.blockRotationZ)) * new Vector3(offsetX, offsetY, offsetZ));
					break;
				case EDirection.Left:
					local = (CPosition3)(Quaternion.Euler(new Vector3((int)this.directions.blockRotationX, 270F, (int)this.directions.blockRotationZ)) * new Vector3(offsetX, offsetY, offsetZ));
					break;
				default:
					// Front with no tilt skips the quaternion and uses the offset as it is.
					if (this.directions.blockRotationX == 0 && this.directions.blockRotationZ == 0) {
						local = new CPosition3(offsetX, offsetY, offsetZ);
					} else {
						local = (CPosition3)(Quaternion.Euler(new Vector3((int)this.directions.blockRotationX, 0F, (int)this.directions.blockRotationZ)) * new Vector3(offsetX, offsetY, offsetZ));
					}
					break;
			}

			local.x += this.x;
			local.y += this.y;
			local.z += this.z;
			if (local.x >= 0 && local.x < CChunk.CHUNK_SIZE && local.y >= 0 && local.y < CChunk.CHUNK_SIZE && local.z >= 0 && local.z < CChunk.CHUNK_SIZE) {
				return (this.chunk.GetBlock(local, false));
			}

			// One step past an edge with that neighbour loaded wraps to the neighbour's opposite
			// edge. Axes are tried in x, y, z order; anything farther out, or with no neighbour,
			// returns null, which CreateGraphicsData treats as open space.
			if (local.x == CChunk.CHUNK_SIZE && pChunkNeighbours.right.IsNotNull()) {
				local.x = 0;
				return (pChunkNeighbours.right.GetBlock(local, false));
			}
			if (local.x == -1 && pChunkNeighbours.left.IsNotNull()) {
				local.x = CChunk.LAST_BLOCK;
				return (pChunkNeighbours.left.GetBlock(local, false));
			}

			if (local.y == CChunk.CHUNK_SIZE && pChunkNeighbours.up.IsNotNull()) {
				local.y = 0;
				return (pChunkNeighbours.up.GetBlock(local, false));
			}
			if (local.y == -1 && pChunkNeighbours.down.IsNotNull()) {
				local.y = CChunk.LAST_BLOCK;
				return (pChunkNeighbours.down.GetBlock(local, false));
			}

			if (local.z == CChunk.CHUNK_SIZE && pChunkNeighbours.forward.IsNotNull()) {
				local.z = 0;
				return (pChunkNeighbours.forward.GetBlock(local, false));
			}
			if (local.z == -1 && pChunkNeighbours.back.IsNotNull()) {
				local.z = CChunk.LAST_BLOCK;
				return (pChunkNeighbours.back.GetBlock(local, false));
			}
			return (null);
		}

		/// <summary>
		/// For each of six directions, a face is emitted when the rotated neighbour is missing,
		/// None, has empty spaces, or is water next to non-water. So faces between two solid cubes
		/// are culled and water against water stays hidden. Blocks with empty spaces skip the
		/// lookups, draw all six faces, then four diagonal ones. textureDirection is set before
		/// each call so the data class picks that side's tile.
		/// </summary>
		void CreateGraphicsData(CMeshData pMeshData, SNeighboursInfo pChunkNeighbours) {
			CBlock block;
			bool generateCollider = this.blockData.hasMeshCollider;
			bool hasEmptySpaces = this.hasEmptySpaces;
			bool notWater = this.type != EBlockType.Water01;
			Vector3 position = new Vector3(this.x, this.y, this.z);
			// Example: a solid neighbour above and a None cell below skip the Up face and add the
			// Down face.
			block = hasEmptySpaces ? null : this.GetBlockWithRotation(0, 1, 0, pChunkNeighbours);
			if (block == null || block.type == EBlockType.None || block.hasEmptySpaces == true || (notWater == true && block.type == EBlockType.Water01)) {
				this.directions.textureDirection = EDirection.Up;
				// When collider geometry matches the visible face, one call writes both; otherwise
				// the visible face goes without collider data and a separate collider face
				// follows.
				if (this.blockData.hasSameColliderGeometry) {
					this.blockData.FaceDataUp(position, pMeshData, ref this.directions, generateCollider);
				} else {
					this.blockData.FaceDataUp(position, pMeshData, ref this.directions, false);
					this.blockData.FaceDataUpCollider(position, pMeshData, ref this.directions, generateCollider);
				}
			}
			block = hasEmptySpaces ? null : this.GetBlockWithRotation(0, -1, 0, pChunkNeighbours);
			if (block == null || block.type == EBlockType.None || block.hasEmptySpaces == true || (notWater == true && block.type == EBlockType.Water01)) {
				this.directions.textureDirection = EDirection.Down;
				if (this.blockData.hasSameColliderGeometry) {
					this.blockData.FaceDataDown(position, pMeshData, ref this.directions, generateCollider);
				} else {
					this.blockData.FaceDataDown(position, pMeshData, ref this.directions, false);
					this.blockData.FaceDataDownCollider(position, pMeshData, ref this.directions, generateCollider);
				}
			}
			block = hasEmptySpaces ? null : this.GetBlockWithRotation(0, 0, -1, pChunkNeighbours);
			if (block == null || block.type == EBlockType.None || block.hasEmptySpaces == true || (notWater == true && block.type == EBlockType.Water01)) {
				this.directions.textureDirection = EDirection.Front;
				if (this.blockData.hasSameColliderGeometry) {
					this.blockData.FaceDataNorth(position, pMeshData, ref this.directions, generateCollider);
				} else {
					this.blockData.FaceDataNorth(position, pMeshData, ref this.directions, false);
					this.blockData.FaceDataNorthCollider(position, pMeshData, ref this.directions, generateCollider);
				}
			}
			block = hasEmptySpaces ? null : this.GetBlockWithRotation(0, 0, 1, pChunkNeighbours);
			if (block == null || block.type == EBlockType.None || block.hasEmptySpaces == true || (notWater == true && block.type == EBlockType.Water01)) {
				this.directions.textureDirection = EDirection.Back;
				if (this.blockData.hasSameColliderGeometry) {
					this.blockData.FaceDataSouth(position, pMeshData, ref this.directions, generateCollider);
				} else {
					this.blockData.FaceDataSouth(position, pMeshData, ref this.directions, false);
					this.blockData.FaceDataSouthCollider(position, pMeshData, ref this.directions, generateCollider);
				}
			}
			block = hasEmptySpaces ? null : this.GetBlockWithRotation(1, 0, 0, pChunkNeighbours);
			if (block == null || block.type == EBlockType.None || block.hasEmptySpaces == true || (notWater == true && block.type == EBlockType.Water01)) {
				this.directions.textureDirection = EDirection.Right;
				if (this.blockData.hasSameColliderGeometry) {
					this.blockData.FaceDataEast(position, pMeshData, ref this.directions, generateCollider);
				} else {
					this.blockData.FaceDataEast(position, pMeshData, ref this.directions, false);
					this.blockData.FaceDataEastCollider(position, pMeshData, ref this.directions, generateCollider);
				}
			}
			block = hasEmptySpaces ? null : this.GetBlockWithRotation(-1, 0, 0, pChunkNeighbours);
			if (block == null || block.type == EBlockType.None || block.hasEmptySpaces == true || (notWater == true && block.type == EBlockType.Water01)) {
				this.directions.textureDirection = EDirection.Left;
				if (this.blockData.hasSameColliderGeometry) {
					this.blockData.FaceDataWest(position, pMeshData, ref this.directions, generateCollider);
				} else {
					this.blockData.FaceDataWest(position, pMeshData, ref this.directions, false);
					this.blockData.FaceDataWestCollider(position, pMeshData, ref this.directions, generateCollider);
				}
			}

			if (hasEmptySpaces) {
				this.blockData.FaceDataLeftFrontDiagonal(position, pMeshData, ref this.directions, generateCollider);
				this.blockData.FaceDataLeftBackDiagonal(position, pMeshData, ref this.directions, generateCollider);
				this.blockData.FaceDataRightFrontDiagonal(position, pMeshData, ref this.directions, generateCollider);
				this.blockData.FaceDataRightBackDiagonal(position, pMeshData, ref this.directions, generateCollider);
			}
		}

		/// <summary>
		/// Appends the model's vertices, moved into chunk space, and offsets its triangle indices
		/// by the vertex counts taken before appending. Example: with 120 vertices already present,
		/// model index 3 becomes 123. Collider lists get the same vertices and their own offset
		/// indices only when pHasMeshCollider is set.
		/// </summary>
		void ImportDataFromModel(CMeshData pMeshData, bool pHasMeshCollider) {
			Mesh other = this.gameObjectComponent.sharedMesh;
			Vector3 automaticRotation = new Vector3(0F, CUtility.ConvertDirectionIntoFloat(this.directions.textureDirection), 0F);
			Vector3[] vertices = other.vertices;
			int vertexCount = vertices.Length;
			int[] triangles = other.triangles;
			List<int> thisTriangles = pMeshData.triangles;
			// Both counts are captured before the loop adds vertices; taking them afterward would
			// shift every index.
			int originalVertexCount = pMeshData.vertices.Count;
			int originalColVertexCount = pMeshData.colVertices.Count;
			int triangleIndexCount = triangles.Length;
			bool open = false;
			switch (this.type) {
				case EBlockType.Door01:
				case EBlockType.Door02:
				case EBlockType.DoorGold:
				case EBlockType.DoorDia:
                    open = CSingleton<CInGameController>.Instance.world.IsDoorOpen( this.localPosition + (CPosition3)this.chunk.transform.position ); //GlobalPosと構造上似ている
					break;
			}
			Vector3 posOffset = this.gameObjectComponent.posOffset;
			// For sideways texture directions, the offset's x and z swap, negated for Front and
			// Back facing, before ComputeOffset turns it by block facing.
			switch (this.directions.textureDirection) {
				case EDirection.Right:
				case EDirection.Left:
					switch (this.directions.blockDirection) {
						case EDirection.Left:
						case EDirection.Right:
							posOffset = new Vector3(posOffset.z, posOffset.y, posOffset.x);
							break;
						case EDirection.Front:
						case EDirection.Back:
							posOffset = new Vector3(-posOffset.z, posOffset.y, -posOffset.x);
							break;
					}
					break;
			}
			Vector3 position = this.localVector + this.ComputeOffset( posOffset, this.directions.blockDirection );
			// Each vertex gets any per-type tweak in model space, then the texture-direction yaw,
			// then the block rotation, then the cell offset.
			for (int i = 0; i < vertexCount; i++) {
				Vector3 vertex = vertices[i];
				switch (this.type) {
					case EBlockType.Torch:
						// Tilted torches move a quarter unit along x for a Z tilt and along z for
						// an X tilt, with opposite signs for R45 and R315.
						switch (this.directions.blockRotationZ) {
							case ERotation.R45:
								vertex.x += 0.25F;
								break;
							case ERotation.R315:
								vertex.x -= 0.25F;
								break;
						}
						switch (this.directions.blockRotationX) {
							case ERotation.R45:
								vertex.z -= 0.25F;
								break;
							case ERotation.R315:
								vertex.z += 0.25F;
								break;
						}
						break;
					case EBlockType.Door01:
					case EBlockType.Door02:
					case EBlockType.DoorGold:
					case EBlockType.DoorDia:
						CGameObjectDoor door = (CGameObjectDoor)this.gameObjectComponent;
						// An open door turns 90° about its pivot, one way for Front and Left and
						// the other for Back and Right, starting from the model's original vertex.
						if (door != null && open) {
							switch (this.directions.textureDirection) {
								case EDirection.Front:
								case EDirection.Left:
									vertex = CUtility.RotateVectorAroundPivot( vertices[i], door.pivot, CUtility.Rotate(CUtility.rotateYPlus90, this.directions ) );
									break;
								case EDirection.Back:
								case EDirection.Right:
									vertex = CUtility.RotateVectorAroundPivot( vertices[i], door.pivot, CUtility.Rotate(-CUtility.rotateYPlus90, this.directions) );
									break;
							}
						}
						break;
				}

				vertex = CUtility.RotateVector( vertex, automaticRotation );
				vertex = CUtility.Rotate(vertex, this.directions);

				vertex.x += position.x;
				vertex.y += position.y;
				vertex.z += position.z;
				pMeshData.vertices.Add(vertex);
				if (pHasMeshCollider == true) {
					pMeshData.colVertices.Add(vertex);
				}
			}
			//triangles
			for (int i = 0; i < triangleIndexCount; i++) {
				int vert = triangles[i];
				thisTriangles.Add(vert + originalVertexCount);
				if (pHasMeshCollider == false) {
					continue;
				}
				pMeshData.colTriangles.Add(vert + originalColVertexCount);
			}
			//uvs
			pMeshData.AddAllUvs(other.uv, false);
		}

        /// <summary>
        /// Back negates all three axes, Right swaps x and z, and Left swaps and negates them.
        /// Example: (0.5,0,0.2) facing Left gives (-0.2,0,-0.5).
        /// </summary>
        Vector3 ComputeOffset( Vector3 pOffset, EDirection pDirection ) {
            switch (pDirection) {
                case EDirection.Left:
                    return new Vector3(-pOffset.z, pOffset.y, -pOffset.x);
                case EDirection.Right:
                    return new Vector3(pOffset.z, pOffset.y, pOffset.x);
                case EDirection.Back:
                    return -pOffset;
                default:
                    return pOffset;
            }
        }
	}
}
