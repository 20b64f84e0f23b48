/*
 * Keeps the loaded chunks of a block world in a dictionary keyed by chunk index, and places every
 * block, whether it comes from the player, a generator or disk, into the chunk that owns it. It
 * also handles objects that span several blocks. Each frame, Update saves queued chunks, rebuilds
 * a limited number of meshes, then loads the closest queued saved chunk and generates the closest
 * queued position. allProcessedChunks2D records which heights of each column were already
 * processed. When a generator touches a missing chunk, CreateOneBlock uses these bits to queue
 * that chunk's saved contents from disk rather than treat it as new. Load should run before chunks
 * stream in, so that the version-gated door, chest and seed data are in place.
 */
using System;
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    public class CWorld : CMonoBehaviour
    {
        /// <summary>
        /// Divisor for the floor-based chunk math in the coordinate converters. Dividing as a
        /// double and flooring makes negative coordinates round down to the chunk below, where
        /// integer division would round toward zero.
        /// </summary>
        private const double C_CHUNK_SIZE_D = 10d;
        [SerializeField, Tooltip("Prefab chunku")]
        private GameObject chunkPrefabGO;
        [SerializeField, Tooltip("Parent GO pre vsetky chunky")]
        private Transform chunkContainer;
        [SerializeField]
        private CPoolManager poolManager;
        /// <summary>
        /// Source of recycled chunk objects and of the chunk generator, taken from the game
        /// controller in Awake.
        /// </summary>
        private CChunkRecycler chunkRecycler;
        private CInGameController gameController;
        private Transform playerTransform;
        private CSerializedWorld serializedWorld;
        /// <summary>
        /// Budget of chunk operations per frame in Update. SetChunkVisibility changes it, and it
        /// starts at 1.
        /// </summary>
        private int processChunksLimit = 1;
        /// <summary>
        /// One-entry memo for GetChunkByChunkPosition. position holds a chunk index (block position
        /// divided by CHUNK_SIZE), not a block position.
        /// </summary>
        private struct LastChunkCache
        {
            public bool hasValue;
            public CPosition3 position;
            public CChunk chunk;
        }

        private LastChunkCache lastFoundChunk;
        /// <summary>
        /// Block data indexed by the byte value of each EBlockType. LoadCache fills it once in
        /// Awake.
        /// </summary>
        private CBlockDataBase[] blocksCache;

        #region Properties
        public string worldName { get; private set; }
        public int version { get; private set; }
        public CCraftingDead.EGameMode gameMode { get; private set; }
        /// <summary>
        /// Keys are chunk indices (chunk origin divided by CHUNK_SIZE), not block coordinates.
        /// </summary>
        public Dictionary<CPosition3, CChunk> currentChunks { get; private set; }

        public HashSet<CPosition2> currentProcessedChunks2D { get; private set; }
        /// <summary>
        /// One 64-bit field per x/z chunk column. Bit n is set once the chunk at height index n of
        /// that column has been processed.
        /// </summary>
        public Dictionary<CPosition2, CBitField64> allProcessedChunks2D { get; private set; }

        /// <summary>
        /// Chunks waiting for a mesh rebuild. Update skips an entry if it is no longer
        /// registeredToUpdate when it is dequeued.
        /// </summary>
        public Queue<CChunk> chunksToUpdate { get; private set; }
        public HashSet<SolvoTix.Tuple<CPosition3, ESource>> chunksToGenerate { get; private set; }
        public List<CChunk> chunksToSave { get; private set; }
        public HashSet<SolvoTix.Tuple<CPosition3, CSerializedChunk, ESource>> chunksToLoad { get; private set; }
        public Dictionary<CPosition3, bool> doorStateMap { get; private set; }
        public List<CPosition3> bedPositions { get; private set; }
        public Dictionary<CPosition3, CObjectChest> chestMap { get; private set; }
        public CObjectChest currentChest { get; set; }

        /// <summary>
        /// Reads and writes the terrain generator's seed directly, so the world keeps no copy of
        /// it.
        /// </summary>
        public int Seed
        {
            get { return this.chunkRecycler.chunkGenerator.terrainGenerator.Seed; }
            set { this.chunkRecycler.chunkGenerator.terrainGenerator.Seed = value; }
        }
        public CPosition3 randomExistingPositionOnTop
        {
            // Draws random loaded chunks until it finds a non-empty one, takes a random position
            // inside it, and then moves y to the lowest empty cell of that x/z column.
            get
            {
                CChunk chunk;
                do
                {
                    chunk = this.currentChunks.RandomValue();
                } while (chunk.empty);
                CPosition3 pos = chunk.randomPosition;
                pos.y = this.GetLowestEmptyBlock(pos.x, pos.z);
                return pos;
            }
        }
        #endregion

        #region Editor properties
        public CPosition3 EditorMapSize { get; private set; }
        public EBlockType EditorInsideBlock { get; private set; }
        public EBlockType EditorTopBlock { get; private set; }
        public bool EditorCanGenerateMap { get; private set; }
        public bool EditorLoadMap { get; private set; }
        #endregion

        #region Unity functions
        private void Awake()
        {
            // Chunk, door and chest maps use custom position comparers as equality comparers for
            // their keys.
            this.currentChunks = new Dictionary<CPosition3, CChunk>(new CPosition3Comparer());
            this.doorStateMap = new Dictionary<CPosition3, bool>(new CPosition3Comparer());
            this.chestMap = new Dictionary<CPosition3, CObjectChest>(new CPosition3Comparer());
            this.bedPositions = new List<CPosition3>();
            this.allProcessedChunks2D = new Dictionary<CPosition2, CBitField64>(new CPosition2Comparer());
            this.currentProcessedChunks2D = new HashSet<CPosition2>(new CPosition2Comparer());
            this.chunksToGenerate = new HashSet<SolvoTix.Tuple<CPosition3, ESource>>();
            this.chunksToSave = new List<CChunk>();
            this.chunksToLoad = new HashSet<SolvoTix.Tuple<CPosition3, CSerializedChunk, ESource>>();
            this.chunksToUpdate = new Queue<CChunk>();
            // The in-game controller singleton must already exist, because the recycler and the
            // player transform are read from it here.
            this.gameController = CSingleton<CInGameController>.Instance;
            this.chunkRecycler = this.gameController.chunkRecycler;
            this.playerTransform = this.gameController.playerTransform;
            // New worlds start at save version 6. Load overwrites this with the version of a
            // loaded save.
            this.version = 6;
            this.EditorMapSize = new CPosition3(30, 1, 30);
            this.serializedWorld = new CSerializedWorld().Init();

            this.lastFoundChunk = new LastChunkCache();
            // Has 256 slots because LoadCache indexes it by casting each block type to a byte.
            this.blocksCache = new CBlockDataBase[256];
            // The pool is initialised before the block cache is filled and before AutoCheck runs.
            this.poolManager.Init();
            LoadCache();
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
        }

        private void LoadCache()
        {
            // Walks every EBlockType value, so every type, including None and Placeholder, gets
            // its config data cached.
            Array values = Enum.GetValues(typeof(EBlockType));
            int n = values.Length;
            for (int i = 0; i < n; ++i)
            {
                EBlockType blockType = (EBlockType)values.GetValue(i);
                this.blocksCache[(byte)blockType] = CConfigBlocks.GetBlockData(blockType);
            }
        }

        /// <summary>
        /// Restores world-level state from a save. The save version decides which parts exist.
        /// Column bitfields are read from version 6, door states from 4, and chests and seed from
        /// 5. Older saves get empty or zeroed defaults.
        /// </summary>
        public void Load(string pWorldName, CSerializedWorld save)
        {
            SetName(pWorldName, save.gameMode);
            this.version = save.version;
            this.EditorMapSize = save.mapSize;
            this.allProcessedChunks2D.Clear();
            int count = save.map2D.Count;
            for (int i = 0; i < count; i++)
            {
                // Saves older than version 6 have no per-height bits, so each column is restored
                // with no processed heights (0).
                this.allProcessedChunks2D.Add(save.map2D[i], save.version >= 6  ? save.map2D_chunkBitArray[i] : 0UL);

                CCraftingDead.Instance.storage.Log(save.map2D[i] + ": " + this.allProcessedChunks2D[save.map2D[i]]);
            }

            if (save.version >= 4)
            {
                // Replaces the door map with a new dictionary built from the saved parallel key
                // and value lists.
                this.doorStateMap = CUtility.CreateDictionary(save.doors_k, save.doors_v, new CPosition3Comparer());
            }
            else
            {
                this.doorStateMap.Clear();
            }

            if (save.version >= 5)
            {
                List<CPosition3> chestsPositions = save.serializedChests.GetChestsPositions();
                List<CObjectChest> chestObjects = save.serializedChests.GetChestObjects();
                this.chestMap = CUtility.CreateDictionary(chestsPositions, chestObjects, new CPosition3Comparer());
            }
            else
            {
                this.chestMap.Clear();
            }

            if (save.version >= 5)
            {
                // A stored seed of 0 is replaced with 512 before it is passed to the terrain
                // generator.
                this.Seed = (save.seed == 0) ? 512 : save.seed;
            }
        }

        public void SetChunkVisibility(int pChunksVisibility)
        {
            // Integer division: a visibility of 4 gives a budget of 1, and 12 gives 1 + 2 = 3
            // chunk operations per frame.
            this.processChunksLimit = 1 + pChunksVisibility / 5;
        }

        public float GetClosestBedDistance(Vector3 pPosition)
        {
            // Returns float.MaxValue when no bed is registered, so callers comparing distances see
            // "infinitely far".
            float closest = float.MaxValue;
            int count = this.bedPositions.Count;
            for (int i = 0; i < count; ++i)
            {
                float distance = pPosition.Distance3D(this.bedPositions[i].ToVector3());
                if (closest > distance)
                {
                    closest = distance;
                }
            }

            return closest;
        }

        public Vector3 GetLastBedPosition(Vector3 pPosition)
        {
            // The most recently added bed wins. With no beds, the given position is returned
            // unchanged.
            if (this.bedPositions.Count > 0)
            {
                return this.bedPositions[this.bedPositions.Count - 1].ToVector3();
            }

            return pPosition;
        }

        public void SetName(string pWorldName, CCraftingDead.EGameMode pGameMode)
        {
            this.worldName = pWorldName;
            // Also tells storage the world name. SetNewName uses a separate storage call for
            // renaming.
            CCraftingDead.Instance.storage.SetWorldName(pWorldName);
            this.gameMode = pGameMode;
        }

        public void SetNewName(string pWorldName)
        {
            this.worldName = pWorldName;
            CCraftingDead.Instance.storage.SetNewWorldName(pWorldName);
        }

        private void Update()
        {
            // Order matters: pending saves first, then mesh updates, then one disk load, then one
            // generation. Each step only spends what is left of the per-frame budget, so
            // generation waits while updates and loads use it up.
            int processChunks = processChunksLimit;

            this.SaveChunksFromQueue();
            while (processChunks > 0 && this.chunksToUpdate.Count > 0)
            {
                CChunk chunk = this.chunksToUpdate.Dequeue();
                // Stale entries are dropped without spending budget, so the loop keeps dequeuing
                // until it finds real work or the queue empties.
                if (chunk.registeredToUpdate)
                {
                    chunk.UpdateMesh();
                    --processChunks;
                }
            }

            if (processChunks > 0 && this.chunksToLoad.Count > 0)
            {
                this.LoadClosestChunkFromQueue();
                --processChunks;
            }

            if (processChunks > 0 && this.chunksToGenerate.Count > 0)
            {
                this.GenerateClosestChunkFromQueue();
            }
        }
        #endregion

        /// <summary>
        /// Entry point for a serialized chunk. It does nothing for null or zero-block data.
        /// Otherwise it reuses the loaded chunk at that position or takes a fresh one from the
        /// recycler, copying the saved processed flag onto it.
        /// </summary>
        public void CreateBlocksFromSave(CSerializedChunk pSerializedChunk, CPosition3 pChunkPosition, ESource pSource)
        {
            if (pSerializedChunk == null)
            {
                return;
            }

            CCraftingDead.Instance.storage.Log("ReceiveNewChunk: " + pChunkPosition + ", blocksCount: " + pSerializedChunk.k.Count + ", " + pSource);
            if (pSerializedChunk.k.Count == 0)
            {
                CDebug.Log("Chunk " + pChunkPosition + " has 0 size");
                return;
            }

            CChunk chunk = this.GetChunkByChunkPosition(pChunkPosition);
            if (chunk.IsNull())
            {
                chunk = this.chunkRecycler.ReceiveNewChunk(pChunkPosition);
                chunk.processed = pSerializedChunk.p;

                CCraftingDead.Instance.storage.Log("CreateBlocksFromSave.ReceiveNewChunk: " + pChunkPosition + ", " + pSource);
            }
            this.CreateBlocksFromSave(pSerializedChunk, pChunkPosition, pSource, chunk);
        }

        /// <summary>
        /// Places every saved block into pChunk. k holds positions local to the chunk and v holds
        /// the matching block info at the same index.
        /// </summary>
        private void CreateBlocksFromSave(CSerializedChunk pSerializedChunk, CPosition3 pChunkPosition, ESource pSource, CChunk pChunk)
        {
            int blocksCount = pSerializedChunk.k.Count;
            CCraftingDead.Instance.storage.Log("CreateBlocksFromSave: blocksCount:"+ blocksCount);
            if (blocksCount == 0)
            {
                CDebug.LogWarning("Chunk " + pChunkPosition + " has 0 size");
                return;
            }

            // Cleared before placing blocks, marking that this chunk's saved contents are now
            // being applied.
            pChunk.needsToLoad = false;

            for (int i = 0; i < blocksCount; i++)
            {
                CPosition3 p = pSerializedChunk.k[i];
                // Converts the local offset to a world position. For example, local (2,0,3) in the
                // chunk at (20,0,10) becomes (22,0,13).
                p.x += pChunkPosition.x;
                p.y += pChunkPosition.y;
                p.z += pChunkPosition.z;
                CreateBlock(pSerializedChunk.v[i], p, pSource, pChunk);
            }
        }

        /// <summary>
        /// Saves only chunks that are still registeredToSave when the queue is drained. The list is
        /// cleared afterwards in every case, including for chunks that were skipped.
        /// </summary>
        public void SaveChunksFromQueue()
        {
            int count = this.chunksToSave.Count;
            for (int i = 0; i < count; ++i)
            {
                CChunk chunk = this.chunksToSave[i];
                if (chunk.registeredToSave)
                {
                    chunk.Save();
                }
            }
            this.chunksToSave.Clear();
        }

        private void LoadClosestChunkFromQueue()
        {
            // Measures from the player to the centre of each queued chunk (origin plus half a
            // chunk), so the nearest chunk is loaded first.
            Vector3 playerPos = this.playerTransform.position;
            SolvoTix.Tuple<CPosition3, CSerializedChunk, ESource> selectedChunk = null;
            float minDistance = float.MaxValue;
            Vector3 chunkPos = CVector3.zero;

            foreach (var tuple in this.chunksToLoad)
            {
                if (tuple == null)
                {
                    continue;
                }

                chunkPos.x = tuple.Item1.x + CChunk.CHUNK_SIZE_HALF;
                chunkPos.y = tuple.Item1.y + CChunk.CHUNK_SIZE_HALF;
                chunkPos.z = tuple.Item1.z + CChunk.CHUNK_SIZE_HALF;
                float distance = playerPos.Distance3D(chunkPos);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    selectedChunk = tuple;
                }
            }
            // The chosen chunk goes through the public CreateBlocksFromSave, which finds or
            // creates the target chunk, and is then dropped from the queue.
            this.CreateBlocksFromSave(selectedChunk.Item2, selectedChunk.Item1, selectedChunk.Item3);
            this.chunksToLoad.Remove(selectedChunk);
        }

        private void GenerateClosestChunkFromQueue()
        {
            // Same nearest-centre selection as the load queue, but the winner is handed to the
            // chunk generator to fill.
            Vector3 playerPos = this.playerTransform.position;
            SolvoTix.Tuple<CPosition3, ESource> selectedChunk = null;
            float minDistance = float.MaxValue;
            Vector3 chunkPos = CVector3.zero;

            foreach (var tuple in this.chunksToGenerate)
            {
                chunkPos.x = tuple.Item1.x + CChunk.CHUNK_SIZE_HALF;
                chunkPos.y = tuple.Item1.y + CChunk.CHUNK_SIZE_HALF;
                chunkPos.z = tuple.Item1.z + CChunk.CHUNK_SIZE_HALF;
                float distance = playerPos.Distance3D(chunkPos);

                if (distance < minDistance)
                {
                    minDistance = distance;
                    selectedChunk = tuple;
                }
            }
            this.gameController.chunkRecycler.chunkGenerator.CreateChunkContent(selectedChunk.Item1, selectedChunk.Item2);
            this.chunksToGenerate.Remove(selectedChunk);
        }

        public void AddPositionToGenerateQueue(CPosition3 pPos, ESource pSource)
        {
            CCraftingDead.Instance.storage.Log("AddPositionToGenerateQueue: " + pPos + ", " + pSource);
            // Entries are tuples of position and source in a hash set. The closest one is
            // generated one per frame from Update, or all at once by ProcessAllQueues.
            this.chunksToGenerate.Add(new SolvoTix.Tuple<CPosition3, ESource>(pPos, pSource));
        }

        public void AddChunkToLoadQueue(CSerializedChunk pSerializedChunk, CPosition3 pChunkPosition)
        {
            if (pSerializedChunk != null)
            {
                // Every queued load is tagged as DiskLoader, so CreateOneBlock places its blocks
                // into the given chunk and does not mark that chunk for saving.
                this.chunksToLoad.Add(new SolvoTix.Tuple<CPosition3, CSerializedChunk, ESource>(pChunkPosition, pSerializedChunk, ESource.DiskLoader));
            }
        }

        public void SetGeneratorInfo(CPosition3 pMapSize, EBlockType pInsideBlock, EBlockType pTopBlock)
        {
            // Clears the world name so the editor map starts unnamed, then records the size and
            // the inner and top block types.
            this.worldName = string.Empty;
            this.EditorMapSize = pMapSize;
            this.EditorInsideBlock = pInsideBlock;
            this.EditorTopBlock = pTopBlock;
        }

        public void StartGenerate(bool pLoadMap)
        {
            // Only sets flags. Generating or loading the editor map is left to whatever code polls
            // EditorCanGenerateMap and EditorLoadMap.
            this.EditorCanGenerateMap = true;
            this.EditorLoadMap = pLoadMap;
        }

        public bool IsPositionInWorld(CPosition3 pPosition)
        {
            // A position counts as in the world only while the chunk holding it is loaded.
            return this.GetChunkByWorldPosition(pPosition).IsNotNull();
        }

        public void UpdateAllChunks()
        {
            // Rebuilds every loaded chunk's mesh immediately. The per-frame queue is then cleared,
            // because those chunks are already up to date.
            foreach (KeyValuePair<CPosition3, CChunk> pair in this.currentChunks)
            {
                pair.Value.UpdateNext();
                pair.Value.UpdateMesh();
            }
            this.chunksToUpdate.Clear();
        }

        private CBlockDataBase GetBlockDataFromCache(EBlockType pBlockType)
        {
            return this.blocksCache[(byte)pBlockType];
        }

        /// <summary>
        /// Convenience overloads. The SBlockInfo overload unpacks the block's type, its four
        /// direction fields and its health.
        /// </summary>
        public CBlock CreateBlock(EBlockType pBlockType, CPosition3 pPosition, SDirectionInfo pDirectionInfo, ESource pSource)
        {
            return this.CreateBlock(pBlockType, pPosition.x, pPosition.y, pPosition.z, pDirectionInfo, pSource);
        }

        public CBlock CreateBlock(SBlockInfo pBlockInfo, CPosition3 pPosition, ESource pSource, CChunk pChunk = null)
        {
            return this.CreateBlock(pBlockInfo.t, pPosition.x, pPosition.y, pPosition.z,
                new SDirectionInfo(pBlockInfo.f, pBlockInfo.y, pBlockInfo.x, pBlockInfo.z), pSource, pChunk, pBlockInfo.h);
        }

        /// <summary>
        /// Returns null for None, for Placeholder and whenever a cell cannot be placed. For a
        /// multi-block object it returns the parent block. Single blocks are marked as single
        /// objects; the others are linked into a chain.
        /// </summary>
        public CBlock CreateBlock(EBlockType pBlockType, int x, int y, int z, SDirectionInfo pDirectionInfo, ESource pSource, CChunk pChunk = null, short pHealth = 0)
        {
            if (pBlockType == EBlockType.None)
            {
                CDebug.LogWarning("BlockType je None: " + x + ", " + y + ", " + z);
                return null;
            }

            // Placeholders are only created internally below, as the extra cells of a multi-block
            // object.
            if (pBlockType == EBlockType.Placeholder)
            {
                return null;
            }

            CBlockDataBase mainBlockData = this.GetBlockDataFromCache(pBlockType);

            // Everything but multi objects
            if (!(mainBlockData is CGameObjectBlockData multiBlockData))
            {
                CBlock block = this.CreateOneBlock(mainBlockData, x, y, z, ref pDirectionInfo, pSource, pChunk, pHealth);
                if (block != null)
                {
                    block.SetSingleObject();
                }
                return block;
            }

            // The parent goes at the first offset in blockPositions without rotation. The
            // remaining offsets are rotated by the parent's block and texture direction and filled
            // with Placeholder blocks.
            CPosition3 firstBlockPosition = multiBlockData.blockPositions[0];
            CBlock parent = this.CreateOneBlock(multiBlockData, x + firstBlockPosition.x, y + firstBlockPosition.y, z + firstBlockPosition.z, ref pDirectionInfo, pSource, pChunk, pHealth);
            if (parent == null)
            {
                return null;
            }
            if (multiBlockData.blockPositions.Length == 1)
            {
                parent.SetSingleObject();
            }
            else
            {
                CBlock child = null;
                // One slot per extra cell. For example, three block positions give one parent and
                // two placeholder children.
                CBlock[] children = new CBlock[multiBlockData.blockPositions.Length - 1];
                SDirectionInfo directionInfo = new SDirectionInfo(parent.directions.blockDirection, parent.directions.textureDirection, ERotation.R0, ERotation.R0);

                for (int i = 1; i <= children.Length; i++)
                {
                    CPosition3 blockPosition = multiBlockData.blockPositions[i];
                    CPosition3 rotatedPosition = blockPosition.Rotate2(directionInfo);
                    CBlock block = this.CreateOneBlock(this.GetBlockDataFromCache(EBlockType.Placeholder), x + rotatedPosition.x, y + rotatedPosition.y, z + rotatedPosition.z, ref pDirectionInfo, pSource, pChunk, pHealth);
                    // If any child cell cannot be placed, the children created so far (indices 0
                    // to i-2) and the parent are removed, and null is returned, so no partial
                    // object remains.
                    if (block == null)
                    {
                        for (int j = 0; j < i - 1; j++)
                        {
                            children[j].Remove(pSource);
                        }
                        parent.Remove(pSource);
                        parent = null;
                        break;
                    }
                    // Builds a forward chain. The parent links to the first child, and each child
                    // links back to the parent and forward to the next child.
                    if (i == 1)
                    {
                        parent.SetMultiObject(null, block);
                    }
                    else
                    {
                        child.SetMultiObject(parent, block);
                    }

                    children[i - 1] = block;
                    child = block;
                }

                // The last child gets a null "next" link, closing the chain.
                if (child != null)
                {
                    child.SetMultiObject(parent, null);
                }

                if (parent != null)
                {
                    this.OnMultiBlocksSucceded(parent, pSource);
                }
            }

            return parent;
        }

        /// <summary>
        /// Places one block in its owning chunk and returns it, or returns null. Disk and recycler
        /// sources pass the target chunk in, so it must be non-null for them. All other sources
        /// derive the chunk from the world position.
        /// </summary>
        private CBlock CreateOneBlock(CBlockDataBase pBlockData, int x, int y, int z, ref SDirectionInfo pDirectionInfo, ESource pSource, CChunk pChunk, short pHealth)
        {
            CPosition3 chunkPos;
            CChunk chunk;
            switch (pSource)
            {
                case ESource.DiskLoader:
                case ESource.ChunkRecycler:
                {
                    chunk = pChunk;
                    chunkPos = chunk.position;
                    break;
                }
                default:
                {
                    chunkPos = GetClosestChunkPosition(x, y, z);
                    chunk = GetChunkByChunkPosition(chunkPos);
                    break;
                }
            }

            // A missing chunk is created on demand, except for PoiTerrainGenerator, which never
            // creates chunks, and for positions outside ±10000 on x/z or outside 0..639 on y (the
            // 64 chunk heights), where null is returned.
            if (chunk.IsNull())
            {
                if (pSource == ESource.PoiTerrainGenerator)
                {
                    return null;
                }
                if (chunkPos.x >= CConfigGame.World.C_MAX_CHUNKS_SIZE || chunkPos.x <= -CConfigGame.World.C_MAX_CHUNKS_SIZE ||
                    chunkPos.z >= CConfigGame.World.C_MAX_CHUNKS_SIZE || chunkPos.z <= -CConfigGame.World.C_MAX_CHUNKS_SIZE ||
                    chunkPos.y < 0 || chunkPos.y >= 640)
                {
                    return null;
                }
                chunk = this.chunkRecycler.ReceiveNewChunk(chunkPos);
                CCraftingDead.Instance.storage.Log("CreateOneBlock.ReceiveNewChunk: " + chunkPos + ", " + pSource);
                switch (pSource)
                {
                    case ESource.TreeGenerator:
                    case ESource.PoiGenerator:
                    case ESource.PoiTerrainGenerator:
                    {
                        // The column key is the chunk origin divided by CHUNK_SIZE on x and z. The
                        // bit index is the height index, so a chunk at y = 3*CHUNK_SIZE reads bit
                        // 3.
                        if (this.allProcessedChunks2D.TryGetValue(new CPosition2(chunkPos.x / CChunk.CHUNK_SIZE, chunkPos.z / CChunk.CHUNK_SIZE), out var bitfield64))
                        {
                            bool tmpProcessed = bitfield64.GetBit(chunkPos.y / CChunk.CHUNK_SIZE);

                            if (tmpProcessed)
                            {
                                // That height was processed earlier, so its saved blocks are
                                // queued to load and the chunk is flagged needsToLoad. Otherwise
                                // the generator would treat the chunk as untouched.
                                CSerializedChunk serializedChunk = CCraftingDead.Instance.storage.LoadChunkFromDisk(chunkPos);
                                CCraftingDead.Instance.storage.Log("Load chunk: " + chunkPos + ", blocks: " + serializedChunk.k.Count + ", new block: " + pBlockData.type + ", source: " + pSource);
                                this.AddChunkToLoadQueue(serializedChunk, chunkPos);
                                chunk.needsToLoad = true;
                            }

                            chunk.processed = tmpProcessed;
                        }
                        else
                        {
                            chunk.processed = false;
                        }

                        break;
                    }
                    default:
                        // Blocks from sources other than the generators mark a new chunk as
                        // processed at once.
                        chunk.processed = true;
                        break;
                }
            }
            else if (!chunk.processed && pSource != ESource.PoiGenerator && pSource != ESource.PoiTerrainGenerator && pSource != ESource.TreeGenerator)
            {
                chunk.processed = true;
            }

            CPosition3 blockChunkPos = chunk.GetLocalBlockPosition(x, y, z);
            if (chunk.HasBlockAt(blockChunkPos))
            {
                // An occupied cell is replaced only if this source may overwrite blocks, or if POI
                // terrain lands on a plant or mushroom. Otherwise placement fails with null.
                if (CConfigTerrain.CanRemoveActualBlock(pSource) || (pSource == ESource.PoiTerrainGenerator && CConfigBlocks.IsBlockPlantOrMushroom(chunk.GetBlock(blockChunkPos, false).type)))
                {
                    chunk.RemoveBlock(blockChunkPos, pSource);
                }
                else
                {
                    return null;
                }
            }
            CBlock block = chunk.SetBlock(pBlockData, blockChunkPos, ref pDirectionInfo, pSource, pHealth);
            switch (pBlockData.type)
            {
                case EBlockType.Water01:
                    // Water at a chunk edge also marks the neighbouring chunks for a mesh rebuild.
                    this.UpdateNearNeighbourChunks(chunkPos, blockChunkPos);
                    break;
                default:
                    break;
            }

            // Queues a mesh rebuild of this chunk for every placed block.
            chunk.UpdateNext();

            // Disk loads are not saved again. Editor maps skip per-chunk saving.
            if (pSource != ESource.DiskLoader && this.gameController.gameMode != CCraftingDead.EGameMode.EditorMap)
            {
                chunk.SaveNext();
            }

            return block;
        }

        /// <summary>
        /// Marks loaded chunks above chunkPos as processed, starting one chunk higher and stopping
        /// before pCount chunks up. For example, pCount 3 covers y+S and y+2S, where S is
        /// CHUNK_SIZE. Chunks that are not loaded are skipped.
        /// </summary>
        public void SetProcessedAllVerticalChunks(CPosition3 chunkPos, int pCount)
        {
            int end = (chunkPos.y + pCount * CChunk.CHUNK_SIZE);
            chunkPos.y += CChunk.CHUNK_SIZE;
            while (chunkPos.y < end)
            {
                CChunk tmpChunk = this.GetChunkByChunkPosition(chunkPos);
                if (tmpChunk.IsNotNull())
                {
                    if (!tmpChunk.processed)
                    {
                        tmpChunk.processed = true;
                    }
                }
                chunkPos.y += CChunk.CHUNK_SIZE;
            }
        }

        /// <summary>
        /// Sets the processed bit for this chunk's height in its column's bitfield, creating a
        /// field for a column that is not yet in the map. CreateOneBlock reads these bits later.
        /// </summary>
        public void RecalculateChunkMap(CPosition3 chunkPos)
        {
            CPosition2 pos2D = new CPosition2(chunkPos.x / CChunk.CHUNK_SIZE, chunkPos.z / CChunk.CHUNK_SIZE);
            int heightIndex = chunkPos.y / CChunk.CHUNK_SIZE;
            if (this.allProcessedChunks2D.TryGetValue(pos2D, out CBitField64 bitfield64))
            {
                bitfield64.SetBit(heightIndex, true);
                // The changed bitfield is stored back under the column key so the map holds the
                // new value.
                this.allProcessedChunks2D[pos2D] = bitfield64;
            }
            else
            {
                CDebug.Log("RecalculateChunkMap: allProcessedChunks2D.Add " + chunkPos);
                this.allProcessedChunks2D.Add(pos2D, new CBitField64().SetBit(heightIndex, true));
            }
        }

        private void OnMultiBlocksSucceded(CBlock pParentBlock, ESource pSource)
        {
            switch (pParentBlock.type)
            {
                case EBlockType.Door01:
                case EBlockType.Door02:
                case EBlockType.DoorGold:
                case EBlockType.DoorDia:
                    if (pSource == ESource.PlayerOrNPC)
                    {
                        // A door placed by a player or NPC starts closed. Doors from other sources
                        // get no map entry here, and IsDoorOpen also reads a missing entry as
                        // closed.
                        this.doorStateMap[pParentBlock.globalPosition] = false;
                    }
                    break;
                case EBlockType.Bed:
                    // The bed is stored one block above its cell. OnBlockRemoved subtracts nothing
                    // and removes with the same +up offset, so the two must stay matched.
                    this.bedPositions.Add(pParentBlock.globalPosition + CPosition3.up);
                    if (pSource == ESource.PlayerOrNPC)
                    {
                        this.gameController.tooltipController.AddTooltip("Respawn point was set.", 2f);
                    }

                    break;
            }
        }

        /// <summary>
        /// Always starts from a random surface position. The latest bed replaces it if the player
        /// fits there, or else the first nearby spot within range 2 that has space. The y
        /// coordinate is then set half a block above the highest block in that column.
        /// </summary>
        public Vector3 GetRespawnPosition()
        {
            int tmpCount = this.bedPositions.Count;

            Vector3 position = this.randomExistingPositionOnTop.ToVector3();

            if (tmpCount > 0)
            {
                CPosition3 tmpPosition = this.bedPositions[tmpCount - 1];
                if (this.gameController.playerManager.HasSpace(tmpPosition))
                {
                    position = tmpPosition.ToVector3();
                }
                else
                {
                    CPosition2[] positions = tmpPosition.ToPosition2().GetNearPositionsToRange(2);
                    foreach (CPosition2 item in positions)
                    {
                        CPosition3 p = new CPosition3(item.x, tmpPosition.y, item.y);
                        if (this.gameController.playerManager.HasSpace(p))
                        {
                            position = p.ToVector3();
                            break;
                        }
                    }
                }
            }
            position.y = this.GetHighestBlock((int)position.x, (int)position.z) + 0.5f;
            return position;
        }

        private void UpdateNearNeighbourChunks(CPosition3 pChunkPos, CPosition3 pBlockPos)
        {
            // Converts to a chunk index so that the unit direction offsets address the adjacent
            // chunks.
            pChunkPos /= CChunk.CHUNK_SIZE;
            CChunk neighbour;
            // Each axis is checked separately, so a corner block such as local (0,0,LAST_BLOCK)
            // marks up to three neighbours.
            if (pBlockPos.x == 0)
            {
                this.currentChunks.TryGetValue(pChunkPos + CPosition3.left, out neighbour);
                if (neighbour != null)
                {
                    neighbour.UpdateNext();
                }
            }
            if (pBlockPos.x == CChunk.LAST_BLOCK)
            {
                this.currentChunks.TryGetValue(pChunkPos + CPosition3.right, out neighbour);
                if (neighbour != null)
                {
                    neighbour.UpdateNext();
                }
            }
            if (pBlockPos.y == 0)
            {
                this.currentChunks.TryGetValue(pChunkPos + CPosition3.down, out neighbour);
                if (neighbour != null)
                {
                    neighbour.UpdateNext();
                }
            }
            if (pBlockPos.y == CChunk.LAST_BLOCK)
            {
                this.currentChunks.TryGetValue(pChunkPos + CPosition3.up, out neighbour);
                if (neighbour != null)
                {
                    neighbour.UpdateNext();
                }
            }
            if (pBlockPos.z == 0)
            {
                this.currentChunks.TryGetValue(pChunkPos + CPosition3.back, out neighbour);
                if (neighbour != null)
                {
                    neighbour.UpdateNext();
                }
            }
            if (pBlockPos.z == CChunk.LAST_BLOCK)
            {
                this.currentChunks.TryGetValue(pChunkPos + CPosition3.forward, out neighbour);
                if (neighbour != null)
                {
                    neighbour.UpdateNext();
                }
            }
        }
        
        public CChunk CreateNewChunk()
        {
            // Chunk objects are parented under chunkContainer. Pooling of chunks is handled by the
            // recycler, not here.
            GameObject cloneObj = Instantiate(this.chunkPrefabGO);
            cloneObj.transform.SetParent(this.chunkContainer);
            return cloneObj.GetComponent<CChunk>();
        }
        public GameObject CreateLight(CChunk pChunk, Vector3 pPosition)
        {
            // Light objects come from the pool under the Torch key and are placed at the given
            // position. They go back through ReturnObjectToPool.
            CObjectsPoolId p = this.poolManager.Get<CObjectsPoolId>(EBlockType.Torch);
            p.transform.position = pPosition;
            return p.gameObject;
        }
        public void ReturnObjectToPool(GameObject pLight)
        {
            this.poolManager.Return(pLight, false);
        }

        public void RemoveChunk(CChunk pChunk)
        {
            CCraftingDead.Instance.storage.Log("RemoveChunk: " + pChunk.position + " blocks: " + pChunk.currentBlocks.Count);
            // NPCs in the chunk are removed first, then the chunk is disabled and dropped from the
            // map by its chunk index.
            this.gameController.npcManager.RemoveNpcsAtChunk(pChunk.position);
            pChunk.Disable();
            this.currentChunks.Remove(pChunk.position / CChunk.CHUNK_SIZE);
            // The one-entry lookup cache must not hand out the removed chunk, which is recycled.
            this.lastFoundChunk.hasValue = false;
        }
        /// <summary>
        /// Converts to a chunk-local position by subtracting the chunk origin. Returns true when no
        /// chunk is loaded at that position.
        /// </summary>
        public bool RemoveBlock(CPosition3 pPosition, ESource pSource)
        {
            CChunk tmpChunk = GetChunkByWorldPosition(pPosition);
            if (tmpChunk.IsNotNull())
            {
                return tmpChunk.RemoveBlock(pPosition - tmpChunk.position, pSource);
            }
            return true;
        }
        /// <summary>
        /// Keeps the side registries in step with removed blocks. It also recomputes fences around
        /// a removed fence, with the removing flag set.
        /// </summary>
        public void OnBlockRemoved(CPosition3 pPosition, EBlockType pType)
        {
            switch (pType)
            {
                case EBlockType.Bed:
                    this.bedPositions.Remove(pPosition + CPosition3.up);
                    break;
                case EBlockType.Fence01:
                    this.ComputeFenceDirection(pPosition, SDirectionInfo.defaultDirection, true);
                    break;
                case EBlockType.Door01:
                case EBlockType.Door02:
                case EBlockType.DoorGold:
                case EBlockType.DoorDia:
                    this.doorStateMap.Remove(pPosition);
                    break;
                case EBlockType.Chest:
                    // The removed chest is kept in currentChest before its map entry is dropped,
                    // so its contents stay reachable afterwards.
                    this.currentChest = GetChest(pPosition);
                    this.chestMap.Remove(pPosition);
                    break;
            }
        }

        #region Coordinate Converter
        public static int GetClosestChunkCoord(float val)
        {
            // For example, -3 gives floor(-0.3) = -1, so the result is -1 * CHUNK_SIZE. Integer
            // division would instead put -3 in the chunk at 0.
            return (int)Math.Floor(val / C_CHUNK_SIZE_D) * CChunk.CHUNK_SIZE;
        }

        /// <summary>
        /// The int overload still divides as a double, so it floors the same way as the float
        /// overload.
        /// </summary>
        public static int GetClosestChunkCoord(int val)
        {
            return (int)Math.Floor(val / C_CHUNK_SIZE_D) * CChunk.CHUNK_SIZE;
        }

        public static CPosition3 GetClosestChunkPosition(int x, int y, int z)
        {
            return new CPosition3
            {
                x = (int)Math.Floor(x / C_CHUNK_SIZE_D) * CChunk.CHUNK_SIZE,
                y = (int)Math.Floor(y / C_CHUNK_SIZE_D) * CChunk.CHUNK_SIZE,
                z = (int)Math.Floor(z / C_CHUNK_SIZE_D) * CChunk.CHUNK_SIZE
            };
        }
        public static CPosition3 GetClosestChunkPosition(CPosition3 pPosition)
        {
            pPosition.x = (int)Math.Floor(pPosition.x / C_CHUNK_SIZE_D) * CChunk.CHUNK_SIZE;
            pPosition.y = (int)Math.Floor(pPosition.y / C_CHUNK_SIZE_D) * CChunk.CHUNK_SIZE;
            pPosition.z = (int)Math.Floor(pPosition.z / C_CHUNK_SIZE_D) * CChunk.CHUNK_SIZE;
            return pPosition;
        }
        public static CPosition3 GetClosestChunkPosition(Vector3 pPosition)
        {
            return new CPosition3
            {
                x = (int)Math.Floor(pPosition.x / C_CHUNK_SIZE_D) * CChunk.CHUNK_SIZE,
                y = (int)Math.Floor(pPosition.y / C_CHUNK_SIZE_D) * CChunk.CHUNK_SIZE,
                z = (int)Math.Floor(pPosition.z / C_CHUNK_SIZE_D) * CChunk.CHUNK_SIZE
            };
        }

        public CChunk GetChunkByWorldPosition(CPosition3 pPos)
        {
            return this.GetChunkByChunkPosition(GetClosestChunkPosition(pPos));
        }
        /// <summary>
        /// Takes a chunk origin in block units and divides it down to a chunk index. A hit is
        /// memoised in lastFoundChunk, which RemoveChunk invalidates. A miss returns null and
        /// leaves the memo unchanged.
        /// </summary>
        public CChunk GetChunkByChunkPosition(CPosition3 pPos)
        {
            pPos.x /= CChunk.CHUNK_SIZE;
            pPos.y /= CChunk.CHUNK_SIZE;
            pPos.z /= CChunk.CHUNK_SIZE;
            if (this.lastFoundChunk.position == pPos && this.lastFoundChunk.hasValue)
            {
                return this.lastFoundChunk.chunk;
            }
            if (this.currentChunks.TryGetValue(pPos, out CChunk tmpChunk))
            {
                this.lastFoundChunk.hasValue = true;
                this.lastFoundChunk.position = pPos;
                this.lastFoundChunk.chunk = tmpChunk;
            }

            return tmpChunk;
        }

        /// <summary>
        /// pOffset is in chunk units and is added after the division. This overload neither reads
        /// nor updates the one-entry memo.
        /// </summary>
        public CChunk GetChunkByChunkPosition(CPosition3 pPos, CPosition3 pOffset)
        {
            pPos.x = pPos.x / CChunk.CHUNK_SIZE + pOffset.x;
            pPos.y = pPos.y / CChunk.CHUNK_SIZE + pOffset.y;
            pPos.z = pPos.z / CChunk.CHUNK_SIZE + pOffset.z;

            this.currentChunks.TryGetValue(pPos, out CChunk tmpChunk);
            return tmpChunk;
        }
        #endregion

        /// <summary>
        /// Scans upward from y 0 through C_MAX_BLOCKS_HEIGHT inclusive and returns -1 if every cell
        /// is filled. Unloaded chunks count as empty, because GetBlock returns null there.
        /// </summary>
        public int GetLowestEmptyBlock(int x, int z)
        {
            CPosition3 pos = new CPosition3(x, 0, z);
            while (pos.y <= CConfigGame.World.C_MAX_BLOCKS_HEIGHT)
            {
                if (this.GetBlock(pos) == null)
                {
                    return pos.y;
                }
                ++pos.y;
            }

            return -1;
        }

        /// <summary>
        /// Scans downward from C_MAX_BLOCKS_HEIGHT and returns the first filled cell, or -1 if the
        /// column is empty or not loaded.
        /// </summary>
        public int GetHighestBlock(int x, int z)
        {
            CPosition3 pos = new CPosition3(x, CConfigGame.World.C_MAX_BLOCKS_HEIGHT, z);
            while (pos.y >= 0)
            {
                if (this.GetBlock(pos) != null)
                {
                    return pos.y;
                }
                --pos.y;
            }

            return -1;
        }

        #region Save/Load
        public bool IsDoorOpen(CPosition3 pPos)
        {
            // A door with no entry reads as closed.
            return this.doorStateMap.TryGetValue(pPos, out bool tmpState) && tmpState;
        }

        public void InverseDoorOpen(CPosition3 pPos)
        {
            // A missing entry reads as closed, so the first toggle opens the door and adds its
            // entry.
            this.doorStateMap.TryGetValue(pPos, out bool tmpState);
            this.doorStateMap[pPos] = !tmpState;
        }

        public CObjectChest GetChest(CPosition3 pPos)
        {
            this.chestMap.TryGetValue(pPos, out CObjectChest tmpChest);
            return tmpChest;
        }

        /// <summary>
        /// Returns null when no chunk is loaded at the position. pOnlyNonEmpty is passed through to
        /// the chunk's lookup.
        /// </summary>
        public CBlock GetBlock(CPosition3 pPosition, bool pOnlyNonEmpty = true)
        {
            CChunk chunk = this.GetChunkByWorldPosition(pPosition);
            if (chunk.IsNull())
            {
                return null;
            }

            return chunk.GetBlock(chunk.GetLocalBlockPosition(pPosition), pOnlyNonEmpty);
        }

        /// <summary>
        /// Generates every pending position at once, discards queued mesh rebuilds without running
        /// them, and then saves the queued chunks. The load queue is left as it is.
        /// </summary>
        public void ProcessAllQueues()
        {
            foreach (var tuple in this.chunksToGenerate)
            {
                this.gameController.chunkRecycler.chunkGenerator.CreateChunkContent(tuple.Item1, tuple.Item2);
            }
            this.chunksToGenerate.Clear();
            this.chunksToUpdate.Clear();
            this.SaveChunksFromQueue();
        }

        public void SaveAllChunks()
        {
            // Saves every loaded chunk, whether or not it is registered for saving.
            foreach (KeyValuePair<CPosition3, CChunk> pair in this.currentChunks)
            {
                pair.Value.Save();
            }
        }

        /// <summary>
        /// Takes the direction by value, so the caller's copy is unaffected. The ref overload below
        /// passes any change back to the caller.
        /// </summary>
        public int ComputeFenceDirection(CPosition3 pPos, SDirectionInfo pDirection, bool pIsRemoving)
        {
            return CFenceUtility.ComputeFenceDirection(this, pPos, ref pDirection, pIsRemoving);
        }

        public int ComputeFenceDirection(CPosition3 pPos, ref SDirectionInfo pDirection, bool pIsRemoving)
        {
            return CFenceUtility.ComputeFenceDirection(this, pPos, ref pDirection, pIsRemoving);
        }

        public CSerializedWorld Save()
        {
            // Reuses the single serialized world created in Awake, filling it from this world and
            // the day controller.
            return this.serializedWorld.Set(this, this.gameController.dayController);
        }
        #endregion
    }
}
