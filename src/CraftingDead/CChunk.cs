/*
 * Holds one 10×10×10 cube of the voxel world as a block grid created once, and turns it into
 * rendered meshes, colliders, torch lights and attached arrows. Chunk objects are reused: Awake
 * builds the grid and meshes once, Init places the chunk at a world position, and Disable saves it
 * if it is queued for saving, empties every block and deactivates it. Edits such as SetBlock and
 * RemoveBlock change the grid and currentBlocks, while UpdateNext and SaveNext add the chunk to
 * the world's update queue and save list, at most once each, guarded by the registered flags that
 * UpdateMesh and Save clear again. Meshes are built through one static CMeshData shared by every
 * chunk. Torches are sorted into eight octants, so several torches in one octant become a single
 * merged light. Coordinates outside 0..9 are passed to the world after the chunk's position is
 * added.
 */
using UnityEngine;
using SolvoTix;
using System.Collections.Generic;
using System;


namespace CraftingDead
{
    /// <summary>
    /// A pooled component: Init and Disable reset the per-use state, while the CBlock objects in
    /// blocks last as long as the component and are only emptied, never replaced.
    /// </summary>
    public class CChunk : CMonoBehaviour
    {
        #region Constants
        /// <summary>
        /// Cells per axis. Local coordinates run 0..CHUNK_SIZE-1, and every bounds check and loop
        /// in this class uses it.
        /// </summary>
        public const int CHUNK_SIZE = 10;
        /// <summary>
        /// Same value as CHUNK_SIZE: the cells per axis.
        /// </summary>
        public const int LENGTH = CHUNK_SIZE;
        /// <summary>
        /// Half the size. center uses it, and it splits each axis into a low and a high half when
        /// torches are sorted into octants.
        /// </summary>
        public const int CHUNK_SIZE_HALF = 5;
        /// <summary>
        /// Index of the last cell on an axis (CHUNK_SIZE - 1), marking the top and far faces in
        /// FillBlocksOnSides.
        /// </summary>
        public const int LAST_BLOCK = 9;
        /// <summary>
        /// 1000 cells. The chunk counts as full when currentBlocks reaches this count.
        /// </summary>
        const int TOTAL_BLOCK_COUNT = CChunk.CHUNK_SIZE * CChunk.CHUNK_SIZE * CChunk.CHUNK_SIZE;
        #endregion Constants


        [Tooltip("Ne-transparentny MeshFilter")]
        [SerializeField]
        protected MeshFilter meshFilter;

        [Tooltip("Transparentny MeshFilter")]
        [SerializeField]
        protected MeshFilter meshFilterTransparent;

        [Tooltip("MeshCollider")]
        [SerializeField]
        protected MeshCollider meshCollider;

        [Tooltip("BoxCollider")]
        [SerializeField]
        protected BoxCollider boxCollider;

        [Tooltip("Zobrazi normalove vektory ne-transparentneho meshu")]
        [SerializeField]
        protected bool showNormals;

        [Tooltip("Zobrazi normalove vektory transparentneho meshu")]
        [SerializeField]
        protected bool showColiderNormals;

        public bool needsToLoad;
        /// <summary>
        /// Backing field of processed. Set it through the property, which also logs and updates the
        /// world's chunk map.
        /// </summary>
        [SerializeField]
        bool _processed;
        /// <summary>
        /// Init puts this back to -1 each time the chunk is reused.
        /// </summary>
        public int poiY = -1;
        /// <summary>
        /// True while the chunk waits in world.chunksToUpdate. UpdateNext sets it so the chunk is
        /// enqueued at most once until UpdateMesh clears it.
        /// </summary>
        public bool registeredToUpdate;
        /// <summary>
        /// True while the chunk is in world.chunksToSave. SaveNext sets it, Save clears it, and
        /// Disable saves only when it is set.
        /// </summary>
        public bool registeredToSave;


        #region Private Fields
        /// <summary>
        /// Set by Init, so the first mesh build after the chunk is placed reports it to the NPC
        /// manager exactly once.
        /// </summary>
        bool firstUpdate;
        /// <summary>
        /// Indexed [x][y][z] by local coordinates. Awake fills every cell with a CBlock, and empty
        /// cells have type None, so lookups inside the chunk never find null.
        /// </summary>
        CBlock[][][] blocks;
        /// <summary>
        /// Taken from a singleton in Awake, so Awake must run before anything that uses world,
        /// including the processed setter.
        /// </summary>
        CWorld world;
        CStorage storage;
        /// <summary>
        /// One reused holder for the six adjacent chunks. It is refreshed at the start of every
        /// mesh build and passed to each block's SetBlockData.
        /// </summary>
        SNeighboursInfo chunkNeighbours;
        /// <summary>
        /// Torch objects keyed by local block position. Only one is allowed per cell, because
        /// Dictionary.Add throws on a repeated key.
        /// </summary>
        Dictionary<CPosition3, UnityEngine.GameObject> lights;
        /// <summary>
        /// Arrow transforms attached to a cell, keyed by local block position, so that emptying the
        /// cell can detach them.
        /// </summary>
        Dictionary<CPosition3, List<Transform>> arrows;
        /// <summary>
        /// One slot per octant. A slot holds that octant's single torch, a merged generated light,
        /// or null.
        /// </summary>
        GameObject[] activeLights;
        /// <summary>
        /// Per-octant scratch lists. SeparateAllLights fills them and CreateHelperLights clears
        /// them, and they are created lazily in ProcessLights.
        /// </summary>
        List<GameObject>[] levels;
        /// <summary>
        /// Two opaque and two transparent meshes used in turn; meshIndex selects the pair that the
        /// next build writes.
        /// </summary>
        Mesh[] opaqueMeshes;
        Mesh[] transparentMeshes;
        /// <summary>
        /// A single collider mesh, rebuilt in place for chunks that are not full.
        /// </summary>
        Mesh colliderMesh;
        int meshIndex;


        /// <summary>
        /// Shared by every chunk and cleared at the start of each UpdateMesh. Builds must therefore
        /// run one at a time, and the data is valid only until the next chunk's build.
        /// </summary>
        static readonly CMeshData meshData = new CMeshData();
        #endregion Private Fields


        #region Properties
        /// <summary>
        /// Every write is logged. Writing true also asks the world to recalculate its chunk map for
        /// this position.
        /// </summary>
        public bool processed
        {
            get { return _processed; }
            set
            {
                _processed = value;
                CSingleton<CCraftingDead>.Instance.storage.Log(position + ": processed = " + value);
                if (value)
                {
                    // Chunk nie je directCreated, ale preniesol sa z minulosti
                    world.RecalculateChunkMap(position);
                }
            }
        }

        /// <summary>
        /// Holds occupied cells only, keyed by local position. empty and full compare its count,
        /// and SetBlock and RemoveBlock keep it in step with blocks.
        /// </summary>
        public Dictionary<CPosition3, CBlock> currentBlocks
        {
            get;
            protected set;
        }

        /// <summary>
        /// Per-block BoxCollider components added by CreateBoxCollider, keyed by local position.
        /// </summary>
        public Dictionary<CPosition3, BoxCollider> boxColliders
        {
            get;
            protected set;
        }

        /// <summary>
        /// World coordinates of the chunk's minimum corner, set by Init. Local cell (x,y,z) lies at
        /// world position + (x,y,z).
        /// </summary>
        public CPosition3 position
        {
            get;
            protected set;
        }

        /// <summary>
        /// Midpoint of the cube. A chunk whose transform is at (10,0,20) gives (15,5,25).
        /// </summary>
        public Vector3 center
        {
            get
            {
                Vector3 position = transform.position;
                position.x += CHUNK_SIZE_HALF;
                position.y += CHUNK_SIZE_HALF;
                position.z += CHUNK_SIZE_HALF;
                return position;
            }
        }

        public bool visible
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set by Init from the storage's current world folder name and the chunk coordinates.
        /// </summary>
        public string saveFileName
        {
            get;
            private set;
        }

        /// <summary>
        /// True when no cell is registered in currentBlocks. randomPosition relies on this to
        /// refuse empty chunks.
        /// </summary>
        public bool empty
        {
            get { return currentBlocks.Count == 0; }
        }

        public bool full
        {
            get { return currentBlocks.Count == TOTAL_BLOCK_COUNT; }
        }

        /// <summary>
        /// Built from the x and y of position, with CHUNK_SIZE as both width and height; z plays no
        /// part.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(position.x, position.y, CHUNK_SIZE, CHUNK_SIZE); }
        }

        /// <summary>
        /// Picks a uniform random local cell. The integer Random.Range excludes its upper bound, so
        /// each axis falls in 0..9.
        /// </summary>
        public static CPosition3 randomLocalPosition
        {
            get { return new CPosition3(UnityEngine.Random.Range(0, CHUNK_SIZE), UnityEngine.Random.Range(0, CHUNK_SIZE), UnityEngine.Random.Range(0, CHUNK_SIZE)); }
        }

        /// <summary>
        /// Picks a key of currentBlocks, which is a local position, and adds the chunk position to
        /// give the world position of an occupied cell. It throws on an empty chunk because there
        /// is no key to pick.
        /// </summary>
        public CPosition3 randomPosition
        {
            get
            {
                if (empty)
                    throw new Exception("randomPosition sa vola na prazdnom chunku");

                CPosition3 pos = currentBlocks.RandomKey();
                pos.x += position.x;
                pos.y += position.y;
                pos.z += position.z;

                return pos;
            }
        }
        #endregion Properties

        #region Messages

        /// <summary>
        /// Runs once per pooled object. It takes world and storage from singletons, so those must
        /// exist before a chunk is created, then builds every container, the meshes and the full
        /// block grid.
        /// </summary>
        protected void Awake()
        {
            world = CSingleton<CInGameController>.Instance.world;
            storage = CSingleton<CCraftingDead>.Instance.storage;

            // Pre-sized for all 1000 cells, so filling a chunk never grows the dictionary.
            currentBlocks = new Dictionary<CPosition3, CBlock>(TOTAL_BLOCK_COUNT, default(CPosition3Comparer));
            lights = new Dictionary<CPosition3, GameObject>(default(CPosition3Comparer));
            activeLights = new GameObject[8];
            levels = new List<GameObject>[8];
            arrows = new Dictionary<CPosition3, List<Transform>>(default(CPosition3Comparer));
            chunkNeighbours = new SNeighboursInfo();
            boxColliders = new Dictionary<CPosition3, BoxCollider>(default(CPosition3Comparer));

            CreateMeshes();

            PrepareBlockArray();
            CAssert.AutoCheck(this, EObjectsToCheck.NotFromParent, EPublicFieldsSettings.All);
        }


        /// <summary>
        /// Two meshes of each visible kind let SetMesh alternate between them. MarkDynamic tells
        /// Unity that these meshes are rewritten often.
        /// </summary>
        void CreateMeshes()
        {
            opaqueMeshes = new Mesh[2];
            opaqueMeshes[0] = new Mesh();
            opaqueMeshes[0].MarkDynamic();
            opaqueMeshes[1] = new Mesh();
            opaqueMeshes[1].MarkDynamic();

            transparentMeshes = new Mesh[2];
            transparentMeshes[0] = new Mesh();
            transparentMeshes[0].MarkDynamic();
            transparentMeshes[1] = new Mesh();
            transparentMeshes[1].MarkDynamic();

            colliderMesh = new Mesh();
            colliderMesh.MarkDynamic();

            meshIndex = 0;
        }


        /// <summary>
        /// Empties the four visible meshes, but leaves the collider mesh and meshIndex unchanged.
        /// </summary>
        public void ClearMeshes()
        {
            opaqueMeshes[0].Clear();
            opaqueMeshes[1].Clear();
            transparentMeshes[0].Clear();
            transparentMeshes[1].Clear();
        }


        /// <summary>
        /// Each CBlock is given its owning chunk and its local coordinates as shorts. Disable and
        /// RemoveBlock only empty these blocks; they never replace them.
        /// </summary>
        void PrepareBlockArray()
        {
            blocks = new CBlock[CHUNK_SIZE][][];

            for (short x = 0; x < CHUNK_SIZE; x++)
            {
                blocks[x] = new CBlock[CHUNK_SIZE][];
                for (short y = 0; y < CHUNK_SIZE; y++)
                {
                    blocks[x][y] = new CBlock[CHUNK_SIZE];
                    for (short z = 0; z < CHUNK_SIZE; z++)
                    {
                        blocks[x][y][z] = new CBlock(this, x, y, z);
                    }
                }
            }
        }
        #endregion Messages


        #region Public Methods
        /// <summary>
        /// Called each time a pooled chunk is placed. It resets every flag left by the previous
        /// use, moves the transform to the chunk's world corner and activates the object. For
        /// (10,0,20) the name becomes "[10, 0, 20]".
        /// </summary>
        public void Init(CPosition3 pPos)
        {
            name = CStringBuilder.Instance.ToString("[", pPos.x, ", ", pPos.y, ", ", pPos.z, "]");

            saveFileName = CStringBuilder.Instance.ToString(CSingleton<CCraftingDead>.Instance.storage.actualWorldFolderName,
                "chunk_", pPos.x, ",", pPos.y, ",", pPos.z);
            position = pPos;
            transform.position = pPos.ToVector3();
            // Ak bol chunk processed a dostal sa do pooly, je vdaka tomu opat 'zivy' 
            // - nemozno bude potrebne naplnit ho znovu -> setProcessed(false)

            processed = false;
            // Both registration flags are reset, so the first UpdateNext and SaveNext after reuse
            // really enqueue the chunk.
            registeredToUpdate = false;
            registeredToSave = false;

            visible = false;
            firstUpdate = true;
            needsToLoad = false;
            poiY = -1;

            gameObject.SetActive(true);
        }

        // Pretazene kvoli debug information
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Scans the column from the top cell downward and returns one above the highest non-empty
        /// cell. A column whose top block sits at y=3 gives 4, and an empty column gives 0. x and z
        /// must be local 0..9, since there is no bounds check.
        /// </summary>
        public int GetMaxHeight(int x, int z)
        {
            for (int y = CChunk.LAST_BLOCK; y >= 0; --y)
            {
                if (blocks[x][y][z].nonEmpty)
                {
                    return y + 1;
                }
            }

            return 0;
        }


        /// <summary>Nastavi blocky podla indexov v meshData.</summary>
        public virtual void UpdateMesh()
        {
            storage.Log("UpdateMesh: " + position);

            // Builds only when UpdateNext has queued the chunk. A stale queue entry finds the flag
            // false and does nothing.
            if (registeredToUpdate)
            {
                // Cleared before the build, so an UpdateNext called during or after this build
                // queues the chunk again instead of being ignored.
                registeredToUpdate = false;
                meshData.Clear();

                // Neighbours are looked up at build time and passed to each block, so faces at the
                // chunk border use the current neighbour chunks.
                GetChunkNeighbours();

                // FillAllBlocks, FillBlocksOnSides is there just for performance [pohyb pri generovani sveta].
                if (full)
                    FillBlocksOnSides(meshData);
                else
                    FillAllBlocks(meshData);
                // SetMesh and SetColliders read the same shared meshData, so both must run before
                // another chunk's build clears it.
                SetMesh(meshData);
                SetColliders(meshData);

                // The NPC manager hears about the chunk only after its first successful build, not
                // on every rebuild.
                if (firstUpdate)
                {
                    firstUpdate = false;
                    CSingleton<CInGameController>.Instance.npcManager.OnChunkLoaded(position);
                }
            }
        }


        /// <summary>
        /// Refreshes all six neighbour references from the world, using the chunk position and a
        /// unit offset for each direction.
        /// </summary>
        void GetChunkNeighbours()
        {
            chunkNeighbours.up = world.GetChunkByChunkPosition(position, CPosition3.up);
            chunkNeighbours.down = world.GetChunkByChunkPosition(position, CPosition3.down);
            chunkNeighbours.left = world.GetChunkByChunkPosition(position, CPosition3.left);
            chunkNeighbours.right = world.GetChunkByChunkPosition(position, CPosition3.right);
            chunkNeighbours.forward = world.GetChunkByChunkPosition(position, CPosition3.forward);
            chunkNeighbours.back = world.GetChunkByChunkPosition(position, CPosition3.back);
        }


        /// <summary>
        /// Returns the chunk to an unused state. If it waits to be saved and the world is not in
        /// map editor mode, it is saved immediately while its blocks still hold data, and only then
        /// is every block emptied. Torches go back to the pool, arrows are detached, per-block
        /// colliders are destroyed and the meshes are cleared.
        /// </summary>
        public void Disable()
        {
            if (world.gameMode != CCraftingDead.EGameMode.EditorMap && registeredToSave)
            {
                // Taken off the save list before Save, so the deactivated chunk does not stay on
                // it.
                world.chunksToSave.Remove(this);
                Save();
            }

            for (short x = 0; x < CHUNK_SIZE; x++)
            {
                for (short y = 0; y < CHUNK_SIZE; y++)
                {
                    for (short z = 0; z < CHUNK_SIZE; z++)
                    {
                        CBlock block = blocks[x][y][z];
                        if (block.type != EBlockType.None)
                        {
                            // Sfunkcnosti DestoyNeighbour hrozi stack. Ale i prak - nechceme aby sa po sebe dalej uzatvaralo.
                            block.SetEmpty();
                        }
                    }
                }
            }

            currentBlocks.Clear();
            RemoveAllChildrenObjects();
            RemoveBoxColliders();
            visible = false;
            // UpdateMesh skips a chunk whose flag is false, so an entry left in the update queue
            // does nothing unless the chunk is queued again.
            registeredToUpdate = false;

            ClearMeshes();

            gameObject.SetActive(false);
        }


        /// <summary>
        /// Destroys every per-block collider and empties the dictionary immediately. Object.Destroy
        /// removes the components at the end of the frame.
        /// </summary>
        void RemoveBoxColliders()
        {
            foreach (KeyValuePair<CPosition3, BoxCollider> pair in boxColliders)
            {
                Destroy(pair.Value);
            }

            boxColliders.Clear();
        }


        /// <summary>
        /// Expects a local position in 0..9 on every axis. Unlike GetBlock it does not fall back to
        /// the world, so any other value throws.
        /// </summary>
        public bool HasBlockAt(CPosition3 pPos)
        {
            return blocks[pPos.x][pPos.y][pPos.z].type != EBlockType.None;
        }


        /// <summary>
        /// Writes geometry for every non-empty cell, in x, y, z order, into the shared mesh data.
        /// </summary>
        void FillAllBlocks(CMeshData pMeshData)
        {
            CBlock block;
            for (short x = 0; x < CHUNK_SIZE; x++)
            {
                for (short y = 0; y < CHUNK_SIZE; y++)
                {
                    for (short z = 0; z < CHUNK_SIZE; z++)
                    {
                        block = blocks[x][y][z];
                        if (block.type != EBlockType.None)
                        {
                            block.SetBlockData(pMeshData, chunkNeighbours);
                        }
                    }
                }
            }
        }


        /// <summary>Vrchna cast metody je pouzita aj na zobrazenie aj na tvorbu colliderov.</summary>
        void FillBlocksOnSides(CMeshData pMeshData)
        {
            // Only the outer shell is written. That is the y=0 and y=9 layers (200 cells), the z=0
            // and z=9 rows for y 1..8 (160 cells), and the x=0 and x=9 rows for y and z 1..8 (128
            // cells). This gives 488 cells, none of them twice, and the 512 interior cells are
            // skipped. Block type is not checked here, since this runs only for a full chunk.
            for (int x = 0; x < CHUNK_SIZE; x++)
            {
                for (int z = 0; z < CHUNK_SIZE; z++)
                {
                    blocks[x][0][z].SetBlockData(pMeshData, chunkNeighbours);
                    blocks[x][LAST_BLOCK][z].SetBlockData(pMeshData, chunkNeighbours);
                }
            }

            for (int x = 0; x < CHUNK_SIZE; x++)
            {
                for (int y = 1; y < LAST_BLOCK; y++)
                {
                    blocks[x][y][0].SetBlockData(pMeshData, chunkNeighbours);
                    blocks[x][y][LAST_BLOCK].SetBlockData(pMeshData, chunkNeighbours);
                }
            }

            for (int y = 1; y < LAST_BLOCK; y++)
            {
                for (int z = 1; z < LAST_BLOCK; z++)
                {
                    blocks[0][y][z].SetBlockData(pMeshData, chunkNeighbours);
                    blocks[LAST_BLOCK][y][z].SetBlockData(pMeshData, chunkNeighbours);
                }
            }
        }


        /// <summary>
        /// Writes into the mesh pair at meshIndex, assigns it to both filters and then flips
        /// meshIndex, so consecutive builds alternate between the two pairs. Both meshes are
        /// cleared before the null check, so a null argument leaves the selected pair empty, does
        /// not mark the chunk visible and does not flip the index.
        /// </summary>
        protected void SetMesh(CMeshData pMeshData)
        {
            Mesh opaqueMesh = opaqueMeshes[meshIndex];
            opaqueMesh.Clear();
            Mesh transparentMesh = transparentMeshes[meshIndex];
            transparentMesh.Clear();

            if (pMeshData == null)
                return;

            opaqueMesh.SetVertices(pMeshData.vertices);
            opaqueMesh.SetTriangles(pMeshData.triangles, 0);
            opaqueMesh.SetUVs(0, pMeshData.uv);
            opaqueMesh.RecalculateNormals();

            transparentMesh.SetVertices(pMeshData.verticesTransparent);
            transparentMesh.SetTriangles(pMeshData.trianglesTransparent, 0);
            transparentMesh.SetUVs(0, pMeshData.uvTransparent);
            transparentMesh.RecalculateNormals();

            meshFilter.mesh = opaqueMesh;
            meshFilterTransparent.mesh = transparentMesh;

            visible = true;
            // Alternates 0, 1, 0, 1 across successful builds.
            meshIndex = (meshIndex + 1) % 2;
        }


        /// <summary>
        /// Enables exactly one collider or none. Null data disables both. A full chunk uses the
        /// serialized box collider. Any other chunk gets a mesh collider built from the collision
        /// vertices and triangles.
        /// </summary>
        protected void SetColliders(CMeshData pMeshData)
        {
            if (pMeshData == null)
            {
                meshCollider.enabled = false;
                boxCollider.enabled = false;
            }
            else if (full)
            {
                meshCollider.enabled = false;
                boxCollider.enabled = true;
            }
            else
            {
                meshCollider.enabled = true;
                boxCollider.enabled = false;

                Mesh colliderMesh = this.colliderMesh;
                colliderMesh.Clear();
                colliderMesh.SetVertices(pMeshData.colVertices);
                colliderMesh.SetTriangles(pMeshData.colTriangles, 0);
                colliderMesh.RecalculateNormals();

                // Clearing sharedMesh before assigning the same Mesh again makes the collider take
                // up the rebuilt geometry.
                meshCollider.sharedMesh = null;
                meshCollider.sharedMesh = colliderMesh;
            }
        }


        /// <summary>Odosle chunk do zoznamu chunkov caklajucich na aktualizaciu.</summary>
        public void UpdateNext()
        {
            // Repeated calls before UpdateMesh runs add nothing, because the flag stops a second
            // Enqueue.
            if (registeredToUpdate)
            {
                return;
            }

            registeredToUpdate = true;
            world.chunksToUpdate.Enqueue(this);
        }

        /// <summary>
        /// Adds the chunk to world.chunksToSave only once until Save clears the flag.
        /// </summary>
        public void SaveNext()
        {
            if (registeredToSave)
            {
                return;
            }

            registeredToSave = true;
            world.chunksToSave.Add(this);
        }


        /// <summary>
        /// Nastavi blok do daneho chunku.
        /// </summary>
        /// <returns>
        /// The block.
        /// </returns>
        /// <param name='pBlockData'>
        /// Block.
        /// </param>
        /// <param name='pLocalPos'>
        /// Lokalna pozicia v chunku (x, y, z) = <0, 9> (Chunk_Size).
        /// </param>
        /// <param name='pDirections'>
        /// []floatRotations - Rotacie okolo os x, y, z. Vezmu sa infty rotacie - sum(n/360, x); sum(n/360, y); sum(n/360, z) (mod 1)
        /// </param>
        /// <param name="pHealth">
        /// Aktualny health daneho bloku.
        /// </param>
        public CBlock SetBlock(CBlockDataBase pBlockData, CPosition3 pLocalPos, ref SDirectionInfo pDirections, ESource pSource, short pHealth = 0)
        {
            // Writes into the cell's existing CBlock and registers it in currentBlocks.
            // Dictionary.Add throws if the cell is already registered, so an occupied cell must be
            // removed first. No rebuild or save is queued here, so these happen only if the caller
            // queues them.
            CBlock block = blocks[pLocalPos.x][pLocalPos.y][pLocalPos.z];
            block.SetBlock(pBlockData, pDirections, pSource, pHealth);
            currentBlocks.Add(pLocalPos, block);

            return block;
        }


        /// <summary>
        /// pBlockPos is local. The light sits half a block above the cell and is moved to world
        /// space by adding the transform position, so cell (2,3,4) in a chunk at (10,0,20) gives
        /// (12,3.5,24). A second light on the same cell throws. ProcessLights then regroups all
        /// torches.
        /// </summary>
        public void AddLight(CPosition3 pBlockPos)
        {
            Vector3 position = pBlockPos.ToVector3();
            position.y += 0.5F;
            UnityEngine.GameObject lightGO = world.CreateLight(this, position + (this.transform.position));
            lights.Add(pBlockPos, lightGO);

            CTorchLight torchLight = lightGO.GetComponent<CTorchLight>();
            // Not generated, so ProcessLights and RemoveAllChildrenObjects treat it as a real
            // torch and not as a merged light.
            torchLight.isGenerated = false;
            torchLight.intensity = CConfigGame.Settings.C_POINT_LIGHTS_INTENSITY;
            torchLight.range = CConfigGame.Settings.C_POINT_LIGHTS_RANGE;

            ProcessLights();
        }


        /// <summary>
        /// Adds a unit BoxCollider to this GameObject, centred on local (x,y,z) in the chunk's own
        /// space. A second collider on the same cell makes Dictionary.Add throw after the component
        /// has already been added.
        /// </summary>
        public void CreateBoxCollider(short x, short y, short z, bool pHasTrigger)
        {
            BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.isTrigger = pHasTrigger;
            boxCollider.size = CVector3.one;
            boxCollider.center = new Vector3(x, y, z);
            boxColliders.Add(new CPosition3(x, y, z), boxCollider);
        }


        /// <summary>
        /// Does nothing if the cell has no per-block collider.
        /// </summary>
        public void RemoveBoxCollider(CPosition3 pBlockPos)
        {
            BoxCollider boxCollider;
            if (boxColliders.TryGetValue(pBlockPos, out boxCollider))
            {
                boxColliders.Remove(pBlockPos);
                Destroy(boxCollider);
            }
        }


        /// <summary>
        /// Only returns the object to the world's pool. Callers update lights and activeLights
        /// themselves.
        /// </summary>
        public void RemoveLight(UnityEngine.GameObject lightGO)
        {
            world.ReturnObjectToPool(lightGO);
        }


        /// <summary>
        /// Prida sipku ktora stala leukelostne medzi bloky a chunky.
        /// </summary>
        public void AddArrow(Transform pArrow)
        {
            // Converts the arrow's world position to a CPosition3, then to a local cell by
            // subtracting the chunk position.
            AddArrow(GetLocalBlockPosition((CPosition3)pArrow.position), pArrow);
        }


        /// <summary>
        /// Creates the cell's list on first use; several arrows can share one cell.
        /// </summary>
        public void AddArrow(CPosition3 pBlockPos, Transform pArrow)
        {
            List<Transform> childArrows;
            if (!arrows.TryGetValue(pBlockPos, out childArrows))
            {
                childArrows = new List<Transform>();
                arrows.Add(pBlockPos, childArrows);
            }

            childArrows.Add(pArrow);
        }


        /// <summary>
        /// Removes the child at a world position, converted to the local cell as AddArrow does.
        /// </summary>
        public void RemoveChild(Vector3 pWorldPos)
        {
            RemoveChild(GetLocalBlockPosition((CPosition3)pWorldPos));
        }


        /// <summary>
        /// Odstrani child na danej pozicii bloku v chunku.
        /// </summary>
        /// <param name="pBlockPos">
        /// Lokalna (relativna) pozicia bloku.
        /// </param>
        public void RemoveChild(CPosition3 pBlockPos)
        {
            // A torch on the cell goes back to the pool, and the octant lights are rebuilt by
            // scheduling ProcessLights through threadManager.InvokeMain.
            UnityEngine.GameObject lightGO;
            if (lights.TryGetValue(pBlockPos, out lightGO))
            {
                lights.Remove(pBlockPos);
                RemoveLight(lightGO);
                CSingleton<CCraftingDead>.Instance.threadManager.InvokeMain(ProcessLights);
            }

            List<Transform> childArrows;
            if (arrows.TryGetValue(pBlockPos, out childArrows))
            {
                arrows.Remove(pBlockPos);
                for (int i = 0, childArrowsCount = childArrows.Count; i < childArrowsCount; ++i)
                {
                    // Arrows are hidden and unparented, not destroyed.
                    childArrows[i].gameObject.SetActive(false);
                    childArrows[i].SetParent(null);
                }
            }
        }


        /// <summary>
        /// Rebuilds the octant lights from lights. Merged lights from the last pass go back to the
        /// pool. A single-torch slot keeps its object, because that torch is still listed in lights
        /// and is reused. Every torch is then sorted by octant, and each octant gets its light.
        /// </summary>
        void ProcessLights()
        {
            for (int i = 0; i < 8; ++i)
            {
                UnityEngine.GameObject light = activeLights[i];
                if (light.IsNotNull())
                {
                    if (light.GetComponent<CTorchLight>().isGenerated)
                    {
                        RemoveLight(light);
                        activeLights[i] = null;
                    }
                }
            }

            // levels is created only here, so SeparateAllLights and CreateHelperLights depend on
            // ProcessLights running first.
            for (int i = 0; i < 8; ++i)
            {
                if (levels[i] == null)
                {
                    levels[i] = new List<GameObject>(1);
                }
            }

            SeparateAllLights();
            CreateHelperLights();
        }


        /// <summary>
        /// The octant index is 1 if x &gt;= 5, plus 2 if z &gt;= 5, plus 4 if y &gt;= 5, using
        /// local positions. A torch at (7,6,2) goes to 1 + 0 + 4 = 5, and one at (1,2,8) goes to 0
        /// + 2 + 0 = 2.
        /// </summary>
        void SeparateAllLights()
        {
            int i;
            foreach (KeyValuePair<CPosition3, UnityEngine.GameObject> light in lights)
            {
                CPosition3 pos = light.Key;
                if (pos.y < CHUNK_SIZE_HALF)
                {
                    if (pos.x < CHUNK_SIZE_HALF)
                    {
                        if (pos.z < CHUNK_SIZE_HALF)
                            i = 0;
                        else
                            i = 2;
                    }
                    else
                    {
                        if (pos.z < CHUNK_SIZE_HALF)
                            i = 1;
                        else
                            i = 3;
                    }
                }
                else
                {
                    if (pos.x < CHUNK_SIZE_HALF)
                    {
                        if (pos.z < CHUNK_SIZE_HALF)
                            i = 4;
                        else
                            i = 6;
                    }
                    else
                    {
                        if (pos.z < CHUNK_SIZE_HALF)
                            i = 5;
                        else
                            i = 7;
                    }
                }

                // levels was cleared at the end of the previous CreateHelperLights, so each pass
                // starts from empty lists.
                levels[i].Add(light.Value);
            }
        }


        /// <summary>
        /// For each octant: with no torch the slot is cleared; with one torch, that torch is shown
        /// at base intensity and range; with two or more, all of them are hidden and replaced by
        /// one generated light.
        /// </summary>
        void CreateHelperLights()
        {
            UnityEngine.GameObject lightGO;
            CTorchLight torchLight;
            Vector3 position;
            int extraTorches;
            for (int i = 0; i < 8; ++i)
            {
                List<GameObject> level = levels[i];
                int count = level.Count;

                switch (count)
                {
                    case 0:
                        activeLights[i] = null;
                        break;

                    case 1:
                        lightGO = level[0];
                        activeLights[i] = lightGO;
                        // Re-enabled because an earlier pass may have hidden this torch as part of
                        // a merged group.
                        lightGO.SetActive(true);

                        torchLight = lightGO.GetComponent<CTorchLight>();
                        torchLight.isGenerated = false;
                        torchLight.intensity = CConfigGame.Settings.C_POINT_LIGHTS_INTENSITY;
                        torchLight.range = CConfigGame.Settings.C_POINT_LIGHTS_RANGE;
                        break;

                    default:
                        position = CVector3.zero;
                        for (int j = 0; j < count; ++j)
                        {
                            lightGO = level[j];
                            lightGO.SetActive(false);
                            position += lightGO.transform.position;
                        }

                        // This is an average of world positions, which CreateLight takes as AddLight
                        // passes them. For example, torches at (1,0,1) and (3,2,1) give (2,1,1).
                        position.x /= count;
                        position.y /= count;
                        position.z /= count;

                        GameObject light = world.CreateLight(this, position);
                        activeLights[i] = light;
                        // `extraTorches` is the number of torches beyond the first. Intensity goes 2 +
                        // 0.2 per extra torch, capped at 3, which is reached at 5 extra. Range
                        // goes 15 + 1.5 per extra torch, capped at 20, which is reached at 4
                        // extra. So 3 torches give intensity 2.4 and range 18.
                        extraTorches = --count;
                        torchLight = light.GetComponent<CTorchLight>();
                        // Marks the light for return to the pool on the next ProcessLights or
                        // RemoveAllChildrenObjects.
                        torchLight.isGenerated = true;
                        torchLight.intensity = Math.Min(CConfigGame.Settings.C_POINT_LIGHTS_INTENSITY + 0.2F * extraTorches, CConfigGame.Settings.C_POINT_LIGHTS_INTENSITY_MAX);
                        torchLight.range = Math.Min(CConfigGame.Settings.C_POINT_LIGHTS_RANGE + 1.5F * extraTorches, CConfigGame.Settings.C_POINT_LIGHTS_RANGE_MAX);
                        break;
                }

                level.Clear();
            }
        }


        /// <summary>
        /// Used by Disable. It returns every torch and merged light to the pool and detaches all
        /// arrows, leaving lights, activeLights and arrows empty.
        /// </summary>
        public void RemoveAllChildrenObjects()
        {
            foreach (KeyValuePair<CPosition3, UnityEngine.GameObject> light in lights)
            {
                RemoveLight(light.Value);
            }
            lights.Clear();

            UnityEngine.GameObject activeLight;
            for (int i = 0; i < 8; ++i)
            {
                activeLight = activeLights[i];
                if (activeLight.IsNotNull())
                {
                    // A single torch is also in lights and went back above; only merged ones go here.
                    if (activeLight.GetComponent<CTorchLight>().isGenerated)
                        RemoveLight(activeLight);
                    activeLights[i] = null;
                }
            }

            List<Transform> childArrows;
            foreach (KeyValuePair<CPosition3, List<Transform>> arrowPair in arrows)
            {
                childArrows = arrowPair.Value;
                for (int i = 0, childArrowsCount = childArrows.Count; i < childArrowsCount; ++i)
                {
                    childArrows[i].gameObject.SetActive(false);
                    childArrows[i].SetParent(null);
                }
            }
            arrows.Clear();
        }


        /// <summary>
        /// True only if every cell of the given outer face is non-empty. Left and Right check x=0
        /// and x=9, Down and Up check y=0 and y=9, Front and Back check z=0 and z=9. Any other
        /// direction gives false.
        /// </summary>
        public bool HasAllBlocks(EDirection pRotation)
        {
            switch (pRotation)
            {
                case EDirection.Left:
                    return HasAllBlocksX(0);

                case EDirection.Right:
                    return HasAllBlocksX(CHUNK_SIZE - 1);

                case EDirection.Down:
                    return HasAllBlocksY(0);

                case EDirection.Up:
                    return HasAllBlocksY(CHUNK_SIZE - 1);

                case EDirection.Front:
                    return HasAllBlocksZ(0);

                case EDirection.Back:
                    return HasAllBlocksZ(CHUNK_SIZE - 1);
            }
            return false;
        }


        /// <summary>
        /// Returns false at the first empty cell of the x layer; otherwise it checks all 100 cells.
        /// </summary>
        bool HasAllBlocksX(int x)
        {
            for (int k = 0; k < CHUNK_SIZE; ++k)
            {
                for (int j = 0; j < CHUNK_SIZE; ++j)
                {
                    if (blocks[x][k][j].empty)
                        return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Same check over the 100 cells of the y layer.
        /// </summary>
        bool HasAllBlocksY(int y)
        {
            for (int k = 0; k < CHUNK_SIZE; ++k)
            {
                for (int j = 0; j < CHUNK_SIZE; ++j)
                {
                    if (blocks[k][y][j].empty)
                        return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Same check over the 100 cells of the z layer.
        /// </summary>
        bool HasAllBlocksZ(int z)
        {
            for (int k = 0; k < CHUNK_SIZE; ++k)
            {
                for (int j = 0; j < CHUNK_SIZE; ++j)
                {
                    if (blocks[k][j][z].empty)
                        return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Odstrani blok daneho chunku a updatne sa do dalsich.
        /// </summary>
        /// <returns>
        /// True, ak sa nieco aktualne nachadzalo na danej pozicii.
        /// </returns>
        /// <param name='pPosition'>
        /// Poloha<c>Vector3</c> bloku, ktory sa ma odstranit. Staci ak je relativna volajucemu - neupravi sa.
        /// </param>
        /// <param name="pSource">
        /// Iniciator odstranenia bloku - napr. hrac.
        /// </param>
        public bool RemoveBlock(CPosition3 pPosition, ESource pSource)
        {
            // pPosition is local to this chunk, and blockPosition is its world position. A local
            // position outside 0..9 belongs to another chunk, so the world handles it.
            CPosition3 blockPosition = pPosition + position;


            if (pPosition.x >= 0 && pPosition.x < CHUNK_SIZE &&
                pPosition.y >= 0 && pPosition.y < CHUNK_SIZE &&
                pPosition.z >= 0 && pPosition.z < CHUNK_SIZE)
            {

                CBlock block = blocks[pPosition.x][pPosition.y][pPosition.z];

                // An empty cell causes no update, no save and no event.
                if (block.type == EBlockType.None)
                    return false;

                EBlockType oldType = block.type;

                // The block is emptied and unregistered first, then any torch or arrows on the
                // cell are removed.
                block.SetEmpty();
                currentBlocks.Remove(pPosition);
                RemoveChild(pPosition);

                // On each axis blockPosition steps one cell back and one forward, queuing the
                // neighbour chunk across a face only if the removed cell lies on that face, then
                // steps back so it ends on the removed cell. For local (0,4,9) in a chunk at
                // (10,0,20), world (10,4,29), the chunks holding (9,4,29) and (10,4,30) are
                // queued, and no y neighbour is.
                blockPosition.x--;
                UpdateIfEqual(pPosition.x, 0, blockPosition);
                blockPosition.x += 2; UpdateIfEqual(pPosition.x, CHUNK_SIZE - 1, blockPosition);
                blockPosition.x--;
                blockPosition.y--;
                UpdateIfEqual(pPosition.y, 0, blockPosition);
                blockPosition.y += 2; UpdateIfEqual(pPosition.y, CHUNK_SIZE - 1, blockPosition);
                blockPosition.y--;
                blockPosition.z--;
                UpdateIfEqual(pPosition.z, 0, blockPosition);
                blockPosition.z += 2; UpdateIfEqual(pPosition.z, CHUNK_SIZE - 1, blockPosition);
                blockPosition.z--;

                // This chunk is queued for a rebuild and a save. OnBlockRemoved receives the world
                // position of the removed cell and its old type.
                UpdateNext();
                SaveNext();

                world.OnBlockRemoved(blockPosition, oldType);

                return true;
            }
            else
            {
                // Returns whatever the world reports for that world position.
                return world.RemoveBlock(blockPosition, pSource);
            }
        }


        /// <summary>
        /// Queues the chunk at world position pPos for a rebuild when pValue1 equals pValue2. It is
        /// skipped if no chunk is found there.
        /// </summary>
        void UpdateIfEqual(int pValue1, int pValue2, CPosition3 pPos)
        {
            if (pValue1 == pValue2)
            {
                CChunk chunk = world.GetChunkByWorldPosition(pPos);
                if (chunk.IsNotNull())
                    chunk.UpdateNext();
            }
        }


        /// <summary>
        /// Inside the chunk it returns the cell's CBlock, or null for an empty cell when
        /// pOnlyNonEmpty is set. Outside the chunk, the offset is added to the chunk position and
        /// the world is asked, so (-1,3,3) in a chunk at (10,0,0) reads world (9,3,3).
        /// </summary>
        public CBlock GetBlock(CPosition3 pPosition, bool pOnlyNonEmpty = false)
        {
            if (pPosition.x >= 0 && pPosition.x < CHUNK_SIZE &&
                pPosition.y >= 0 && pPosition.y < CHUNK_SIZE &&
                pPosition.z >= 0 && pPosition.z < CHUNK_SIZE)
            {
                if (pOnlyNonEmpty)
                {
                    CBlock block = blocks[pPosition.x][pPosition.y][pPosition.z];
                    return block.type == EBlockType.None ? null : block;
                }
                else
                {
                    return blocks[pPosition.x][pPosition.y][pPosition.z];
                }
            }
            else
            {
                CPosition3 blockPosition = position;
                blockPosition.x += pPosition.x;
                blockPosition.y += pPosition.y;
                blockPosition.z += pPosition.z;

                return world.GetBlock(blockPosition, pOnlyNonEmpty);
            }
        }


        /// <summary>
        /// Same as the CPosition3 overload, taking the coordinates as separate ints.
        /// </summary>
        public CBlock GetBlock(int x, int y, int z, bool pOnlyNonEmpty = false)
        {
            if (x >= 0 && x < CHUNK_SIZE && y >= 0 && y < CHUNK_SIZE && z >= 0 && z < CHUNK_SIZE)
            {
                if (pOnlyNonEmpty)
                {
                    CBlock block = blocks[x][y][z];
                    return block.type == EBlockType.None ? null : block;
                }
                else
                {
                    return blocks[x][y][z];
                }
            }
            else
            {
                CPosition3 blockPosition = position;
                blockPosition.x += x;
                blockPosition.y += y;
                blockPosition.z += z;
                return world.GetBlock(blockPosition, pOnlyNonEmpty);
            }
        }


        /// <summary>
        /// Subtracts the chunk's world position from a world position, so (13,4,27) in a chunk at
        /// (10,0,20) gives (3,4,7). The result falls outside 0..9 when the position lies in another
        /// chunk.
        /// </summary>
        public CPosition3 GetLocalBlockPosition(int x, int y, int z)
        {
            CPosition3 blockPosition = position;
            blockPosition.x = x - blockPosition.x;
            blockPosition.y = y - blockPosition.y;
            blockPosition.z = z - blockPosition.z;
            return blockPosition;
        }


        /// <summary>
        /// The same subtraction, for a position given as a CPosition3.
        /// </summary>
        public CPosition3 GetLocalBlockPosition(CPosition3 pPos)
        {
            CPosition3 blockPosition = position;
            pPos.x -= blockPosition.x;
            pPos.y -= blockPosition.y;
            pPos.z -= blockPosition.z;
            return pPos;
        }


        /// <summary>
        /// Clears registeredToSave and hands the chunk to storage. The last argument is false only
        /// in map editor mode.
        /// </summary>
        public void Save()
        {
            registeredToSave = false;
            storage.SaveChunk(this, world.worldName, world.gameMode != CCraftingDead.EGameMode.EditorMap);
        }


        /// <summary>
        /// Builds two parallel lists in which index i holds a local position and that cell's
        /// blockInfo, in x, then y, then z order, and stores the processed flag with them. An empty
        /// chunk gives two empty lists. The lists are sized from currentBlocks, but the cells are
        /// read from blocks by their type.
        /// </summary>
        public CSerializedChunk CreateSaveData()
        {
            int size = currentBlocks.Count;
            List<CPosition3> serializedPositions = new List<CPosition3>(size + 1);
            List<SBlockInfo> serializedBlocks = new List<SBlockInfo>(size + 1);

            if (size == 0)
                return new CSerializedChunk(serializedPositions, serializedBlocks, processed);

            CPosition3 blockPosition = CPosition3.zero;
            for (blockPosition.x = 0; blockPosition.x < CHUNK_SIZE; ++blockPosition.x)
            {
                for (blockPosition.y = 0; blockPosition.y < CHUNK_SIZE; ++blockPosition.y)
                {
                    for (blockPosition.z = 0; blockPosition.z < CHUNK_SIZE; ++blockPosition.z)
                    {
                        CBlock block = blocks[blockPosition.x][blockPosition.y][blockPosition.z];
                        if (block.type != EBlockType.None)
                        {
                            serializedPositions.Add(blockPosition);
                            serializedBlocks.Add(block.blockInfo);
                        }
                    }
                }
            }

            return new CSerializedChunk(serializedPositions, serializedBlocks, processed);
        }
        #endregion Public Methods
    }
}
