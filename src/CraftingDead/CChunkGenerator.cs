/*
 * Builds the block content of terrain chunks, one vertical column of chunks at a time.
 * GenerateVerticalChunks checks allProcessedChunks2D to see whether a column is new. Known columns
 * are reloaded from storage. New ones are either filled at once during initial or respawn loading,
 * or queued on the world. CreateChunkContent loads any saved data and then, unless the source is
 * DiskLoader, runs GenerateRandomChunk. That step lays bedrock, an ore band, stone, a grass or
 * ground top, an optional point of interest with ground filled beneath it, and NPCs, plants,
 * mushrooms or trees.
 */
using System.Linq;
using SolvoTix;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CraftingDead
{
    public class CChunkGenerator
    {
        /// <summary>
        /// The terrain generator is the single source of surface heights for column sizing, chunk
        /// filling and ground under structures.
        /// </summary>
        public readonly CTreeGenerator treeGenerator;
        public readonly CPoiGenerator poiGenerator;
        public readonly CDynamicTerrainGenerator terrainGenerator;

        /// <summary>
        /// Zero-size footprint meaning "no structure area": with width 0, Rect.Contains is false
        /// for every point, so no column counts as under a structure.
        /// </summary>
        private readonly Rect emptyRect = new Rect(0f, 0f, 0f, 0f);
        private CWorld world;
        private CStorage storage;
        private CNpcManager npcManager;
        /// <summary>
        /// Sum of the weights in CConfigTerrain.blocksRareGeneratorData. A stone slot becomes a
        /// rare block when Random.value falls below it, so weights 0.01 and 0.02 make about 3% of
        /// slots rare.
        /// </summary>
        private float totalRareBlocksProbability;

        /// <summary>
        /// Reads storage, world and npcManager from the CCraftingDead and CInGameController
        /// singletons, so both must already hold those members; CChunkRecycler.Awake creates one.
        /// </summary>
        public CChunkGenerator()
        {
            var mainGameController = CSingleton<CCraftingDead>.Instance;
            storage = mainGameController.storage;

            var inGameController = CSingleton<CInGameController>.Instance;
            world = inGameController.world;
            npcManager = inGameController.npcManager;

            // The seed comes from integer Random.Range, so it lies in 1..1023.
            terrainGenerator = new CDynamicTerrainGenerator(CConfigTerrain.C_GEN_MIN_HEIGHT, CConfigTerrain.C_GEN_MAX_HEIGHT, Random.Range(1, 1024));
            treeGenerator = new CTreeGenerator(world);
            poiGenerator = new CPoiGenerator(world);

            totalRareBlocksProbability = 0f;

            for (int i = 0; i < CConfigTerrain.blocksRareGeneratorData.Count; i++)
                totalRareBlocksProbability += CConfigTerrain.blocksRareGeneratorData[i].Item2;
        }

        /// <summary>
        /// x and z are block coordinates of a chunk corner; dividing by cChunkSize gives the column
        /// key used by both processed-chunk collections.
        /// </summary>
        public void GenerateVerticalChunks(int x, int z, ESource pSource)
        {
            var chunkPos2D = new CPosition2(x / CConstants.cChunkSize, z / CConstants.cChunkSize);

            // A column already handled while in range returns here; CChunkRecycler removes the key
            // once the column leaves range, so it can be handled again.
            if (!world.currentProcessedChunks2D.Add(chunkPos2D))
                return;

            storage.Log("GenerateVerticalChunks: " + chunkPos2D * CConstants.cChunkSize);

            CBitField64 chunksProcessed = (ulong)0;

            // The value is a bit field of which vertical chunks exist; a zero value sends
            // LoadVerticalChunks down the fixed-height path.
            if (world.allProcessedChunks2D.TryGetValue(chunkPos2D, out chunksProcessed)) //Chunky jsou vygenerovane
            {
                // Initial and respawn loading load the chunks immediately through storage; other
                // sources only queue them on the world as DiskLoader work.
                if(pSource == ESource.InitLoader || pSource == ESource.RespawnLoader)
                {
                    storage.LoadVerticalChunks(x, z, chunksProcessed, world, pSource, true);
                } else
                {
                    LoadVerticalChunks(x, z, chunksProcessed);
                }
                return;
            }
                
            // Marking the column before generating means any later visit takes the load branch
            // above instead of generating again.
            world.allProcessedChunks2D.Add(chunkPos2D, 0);

            //Chunky jeste nejsou vygenerovane
            int pMax = GetMax(x, z);
            // The loop starts at the chunk coordinate derived from the column's highest surface
            // and steps down one chunk at a time through y = 0.
            pMax = CWorld.GetClosestChunkCoord(pMax);

            CPosition3 chunkPos3D = new CPosition3(x, pMax, z);

            while (chunkPos3D.y >= 0)
            {
                // InitLoader and RespawnLoader fill chunks synchronously; every other source
                // queues them with ESource.WorldGenerator.
                if (pSource == ESource.InitLoader || pSource == ESource.RespawnLoader)
                {
                    CreateChunkContent(chunkPos3D, pSource);
                }
                else
                {
                    world.AddPositionToGenerateQueue(chunkPos3D, ESource.WorldGenerator);
                }

                chunkPos3D.y -= CConstants.cChunkSize;
            }
        }

        /// <summary>
        /// An all-zero map carries no per-chunk record, so every slot up to the fixed limit is
        /// queued; otherwise only chunks whose bit is set are queued.
        /// </summary>
        public void LoadVerticalChunks(int pChunkPosX, int pChunkPosZ, CBitField64 pChunksMap)
        {
            if (pChunksMap == (ulong)0)
                LoadVerticalChunksOld(pChunkPosX, pChunkPosZ);
            else
                LoadVerticalChunksNew(pChunkPosX, pChunkPosZ, pChunksMap);
        }

        private void LoadVerticalChunksOld(int pChunkPosX, int pChunkPosZ)
        {
            storage.Log("CChunkGenerator.LoadVerticalChunksOld: [" + pChunkPosX + ", " + pChunkPosZ + "]");

            CPosition3 worldPosition = new CPosition3(pChunkPosX, 0, pChunkPosZ);

            // Queues positions from y = 0 upward in cChunkSize steps while y stays below 64.
            while (worldPosition.y < 64)
            {
                world.AddPositionToGenerateQueue(worldPosition, ESource.DiskLoader);
                worldPosition.y += CConstants.cChunkSize;
            }
        }

        private void LoadVerticalChunksNew(int pChunkPosX, int pChunkPosZ, CBitField64 pChunksMap)
        {
            storage.Log("CChunkGenerator.LoadVerticalChunksNew: [" + pChunkPosX + ", " + pChunkPosZ + "]");

            CPosition3 worldPosition = new CPosition3(pChunkPosX, 0, pChunkPosZ);

            // Bit i marks the chunk whose bottom is at y = i * cChunkSize. Scanning from bit 63
            // down queues higher chunks first; with bits 0 and 2 set and a chunk size of 16, y =
            // 32 is queued, then y = 0.
            for (int i = 63; i >= 0; i--)
            {
                if (pChunksMap.GetBit(i))
                {
                    worldPosition.y = i * CConstants.cChunkSize;
                    world.AddPositionToGenerateQueue(worldPosition, ESource.DiskLoader);
                }
            }
        }

        public void CreateChunkContent(CPosition3 pChunkPos, ESource pSource)
        {
            //Nacitani dat z HDD/pameti
            if (world.EditorLoadMap)
                storage.LoadChunkFromMap(world, pChunkPos, pSource);
            else
                storage.LoadChunkFromSave(world, pChunkPos, pSource);

            //Pokud se melo jen nacist, konec
            if (pSource == ESource.DiskLoader)
                return;

            GenerateRandomChunk(pChunkPos, pSource);
        }

        /// <summary>
        /// Returns the tallest terrain height among the cChunkSize × cChunkSize columns from the
        /// given corner; because it starts at 0, a column whose heights are all negative yields 0.
        /// </summary>
        private int GetMax(int pChunkPosX, int pChunkPosZ)
        {
            int pMax = 0;
            int pHeight;

            for (int x = pChunkPosX; x < pChunkPosX + CConstants.cChunkSize; x++)
                for (int z = pChunkPosZ; z < pChunkPosZ + CConstants.cChunkSize; z++)
                    if ((pHeight = terrainGenerator.GetRandomHeight(x, z)) > pMax)
                        pMax = pHeight;

            return pMax;
        }

        /// <summary>
        /// Fills the vertical range [minHeight, minHeight + cChunkSize) from terrain heights,
        /// placing at most one point of interest and at most one NPC per chunk.
        /// </summary>
        private void GenerateRandomChunk(CPosition3 pChunkPos, ESource pSource)
        {
            //Len pro vykreslovani generace
            storage.Log("CreateRandomChunk: " + pChunkPos + ", " + pSource);

            CWorld world = this.world;
            float totalRareBlocksProbability = this.totalRareBlocksProbability;
            int minHeight = pChunkPos.y;
            int maxHeight = minHeight + CConstants.cChunkSize;
            int maxHeightMinus1 = maxHeight - 1;
            int h;
            bool isBottomChunk = pChunkPos.y == 0;
            int topHeight = 0;
            int limitY = 0;
            bool spawnNPC = true;
            float treesProbability = Random.Range(CConfigTerrain.C_TREES_PROBABILITY_MIN, CConfigTerrain.C_TREES_PROBABILITY_MAX);
            var info = SPoiPosInfo.empty;
            var area = emptyRect;
            bool containsPoi = false;
            var poiPosition = CPosition3.zero;

            // An existing chunk may carry poiY from a save, which restores containsPoi and the
            // structure's absolute height; otherwise a chunk is taken from the recycler pool.
            var chunk = world.GetChunkByChunkPosition(pChunkPos);
            if (chunk.IsNotNull())
            {
                //read poy ypos
                if (chunk.poiY > -1)
                {
                    containsPoi = true;
                    poiPosition.y = pChunkPos.y + chunk.poiY;
                }
            }
            else
            {
                chunk = CSingleton<CInGameController>.Instance.chunkRecycler.ReceiveNewChunk(pChunkPos);
            }

            // Without a stored structure, one candidate is tried 2..7 blocks inside the chunk in x
            // and z, since integer Random.Range excludes 8. It is used only if the terrain there
            // lies in this chunk below its top layer and POI generation is not disabled in the
            // debug config.
            if (!containsPoi)
            {
                //generuju nahodne, protoze nevim, jak to zjistit ze save
                int poiPosX = pChunkPos.x + Random.Range(2, 8);
                int poiPosZ = pChunkPos.z + Random.Range(2, 8);
                int poiH = terrainGenerator.GetRandomHeight(poiPosX, poiPosZ);
                if (poiH >= minHeight && poiH < maxHeightMinus1 &&
                    !CScriptableSingleton<CConfigDebug>.Instance.noGeneratePOI)
                {
                    //generating poy
                    var poi = CConfigTerrain.GetRandomPoi(EBiomeType.Field);
                    poiPosition.x = poiPosX;
                    poiPosition.y = poiH;
                    poiPosition.z = poiPosZ;

                    // SetPoi places the structure's blocks and fails for a point footprint. On
                    // success, area is the footprint in world x/z: limits (-2,-3)..(2,1) at (5,6)
                    // give a 5 × 5 rectangle starting at (3,3).
                    if (poi != null && poiGenerator.SetPoi(poiPosition, poi, out info))
                    {
                        limitY = poiH;
                        containsPoi = true;
                        area = new Rect(
                            poiPosX + info.limitMin.x,
                            poiPosZ + info.limitMin.y,
                            info.limitMax.x - info.limitMin.x + 1,
                            info.limitMax.y - info.limitMin.y + 1);
                    }
                }
            }

            int maxX = pChunkPos.x + CConstants.cChunkSize;
            int maxZ = pChunkPos.z + CConstants.cChunkSize;
            for (var x = pChunkPos.x; x < maxX; x++)
            {
                for (int z = pChunkPos.z; z < maxZ; z++)
                {
                    h = terrainGenerator.GetRandomHeight(x, z);

                    if (h < minHeight)
                    {
                        // block is not in this chunk
                        continue;
                    }
                    int pInsertHeight = minHeight;
                    // Columns inside the footprint are cut off at the structure base limitY, so
                    // terrain never rises into it. Other columns are capped at the chunk's top
                    // block: for a chunk spanning 16..31, a surface at 40 gives topHeight 31.
                    bool hasPoi = containsPoi && area.Contains(new Vector2(x, z));
                    if (hasPoi)
                    {
                        // poy take precedence
                        topHeight = limitY;
                    }
                    else
                    {
                        topHeight = System.Math.Min(h, maxHeightMinus1);
                    }
                    // Only the chunk at y = 0 gets bedrock at y = 0 and an ore band above it. The
                    // band's depth follows Perlin noise from about C_RARES_MIN_HEIGHT to
                    // C_RARES_MIN_HEIGHT + C_RARES_HEIGHT_DIFF, never above topHeight.
                    if (isBottomChunk)
                    {
                        world.CreateBlock(EBlockType.DarkMaterial, x, 0, z, SDirectionInfo.defaultDirection, pSource, chunk);
                        int pVerticalRange = (int)(Mathf.PerlinNoise(x * 0.1f, z * 0.1f) * CConfigTerrain.C_RARES_HEIGHT_DIFF) + CConfigTerrain.C_RARES_MIN_HEIGHT;
                        pVerticalRange = Mathf.Min(pVerticalRange, topHeight);
                        //add rare ores etc.
                        for (int pVerticalPosition = 1; pVerticalPosition < pVerticalRange; pVerticalPosition++)
                        {
                            var blockType = EBlockType.Stones;
                            // Each slot rolls once: a value below the total rare weight picks a
                            // rare block using that same value, and anything else stays stone.
                            float rareBlockRandomValue = Random.value;
                            if (rareBlockRandomValue < totalRareBlocksProbability)
                            {
                                blockType = GetRareBlock(rareBlockRandomValue);
                            }
                            world.CreateBlock(blockType, x, pVerticalPosition, z, SDirectionInfo.defaultDirection, pSource, chunk);
                        }
                        // The generic stone fill below then starts above the ore band instead of
                        // overwriting it.
                        pInsertHeight = pVerticalRange;
                    }
                    if (pInsertHeight < maxHeight)
                    {
                        // Stone fills from pInsertHeight to just below topHeight; the surface
                        // block is placed separately.
                        for (var pVerticalPosition = pInsertHeight; pVerticalPosition < topHeight; ++pVerticalPosition)
                        {
                            world.CreateBlock(EBlockType.Stones, x, pVerticalPosition, z, SDirectionInfo.defaultDirection, pSource, chunk);
                        }
                        if (pInsertHeight <= topHeight)
                        {
                            // Grass is used only when the real surface is inside this chunk and
                            // nothing sits above it. A column capped at the chunk top, or one with
                            // a block above, gets Ground.
                            var blockType = h < maxHeight && world.GetBlock(new CPosition3(x, topHeight + 1, z), true) == null
                                ? EBlockType.Grass
                                : EBlockType.Ground;
                            world.CreateBlock(blockType, x, topHeight, z, SDirectionInfo.defaultDirection, pSource, chunk);
                        }
                    }
                    // Decoration is rolled only for columns whose surface is in this chunk and
                    // outside the structure. While spawnNPC is true, a passed NPC roll uses up the
                    // column even if GenerateRandomNPC declines. After one NPC spawns, later
                    // columns fall through to grass, mushroom and, in chunks without a structure,
                    // trees.
                    if (h < maxHeight && !hasPoi)
                    {
                        if (spawnNPC && Random.value < CConfigGame.NPC.C_NPC_PROBABILITY_PER_BLOCK)
                        {
                            var pos = new Vector3(x, topHeight + 0.6f, z);
                            if (npcManager.GenerateRandomNPC(pos))
                            {
                                // spawn only 1 npc per chunk
                                spawnNPC = false;
                            }
                        } else if (Random.value < CConfigTerrain.C_GRASS_PROBABILITY)
                            GenerateRandomPlant(x, topHeight + 1, z);
                        else if (Random.value < CConfigTerrain.C_MUSHROOM_PROBABILITY)
                            GenerateMushroom(x, topHeight + 1, z);

                        else if (!containsPoi && Random.value < treesProbability)
                            treeGenerator.GenerateRandomTree(x, topHeight + 1, z);
                    }
                }
            }
            // Normally chunk is already set and this lookup is a second chance; a chunk still
            // missing is logged, and generation stops before poiY and processed state are written.
            if (chunk.IsNull())
            {
                chunk = world.GetChunkByChunkPosition(pChunkPos);
                if (chunk.IsNull())
                {
                    CDebug.LogError("Generate chunk in " + pChunkPos + " is null, s: " + pSource);
                    return;
                }
            }
            //store poy ypos to safe save
            if (containsPoi)
            {
                chunk.poiY = poiPosition.y - pChunkPos.y;
            }
            else
            {
                chunk.poiY = -1;
            }
            if (containsPoi && area.width > 0)
            {
                // Only ground outside this chunk is filled; columns inside it were already handled
                // above. A structure kept from a save has only its height here, no footprint.
                SetTerrainUnderPoi(poiPosition, new Rect(pChunkPos.x, pChunkPos.z, CConstants.cChunkSize, CConstants.cChunkSize), limits: info, plusRadius: 0);
            }
            world.SetProcessedAllVerticalChunks(pChunkPos, 5);
        }

        /// <summary>
        /// Fills ground under the footprint, widened by plusRadius, for each column outside
        /// pChunkRect whose terrain is at or below the structure base: Ground from the terrain
        /// height up to and including pPoiPosition.y. Higher columns are left alone, and blocks are
        /// created without a chunk argument. For example, base 20 over terrain 17 gives Ground at
        /// 17, 18, 19 and 20.
        /// </summary>
        private void SetTerrainUnderPoi(CPosition3 pPoiPosition, Rect pChunkRect, SPoiPosInfo limits, int plusRadius)
        {
            int leftX = pPoiPosition.x + limits.limitMin.x - plusRadius;
            int firstZ = pPoiPosition.z + limits.limitMin.y - plusRadius;
            int lastX = pPoiPosition.x + limits.limitMax.x + plusRadius;
            int lastZ = pPoiPosition.z + limits.limitMax.y + plusRadius;
            var pos = new Vector2();
            for (int x = leftX; x <= lastX; x++)
            {
                pos.x = x;
                for (int z = firstZ; z <= lastZ; z++)
                {
                    pos.y = z;
                    if (pChunkRect.Contains(pos))
                    {
                        // vynecham souradnice v chunku
                        continue;
                    }

                    var height = terrainGenerator.GetRandomHeight(x, z);

                    if (height <= pPoiPosition.y)
                    {
                        // jsme pod poy -> doplnim zem
                        for (int y = height; y < pPoiPosition.y; y++)
                        {
                            world.CreateBlock(EBlockType.Ground, x, y, z, SDirectionInfo.defaultDirection, ESource.PoiTerrainGenerator);
                        }
                        world.CreateBlock(EBlockType.Ground, x, pPoiPosition.y, z, SDirectionInfo.defaultDirection, ESource.PoiTerrainGenerator);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a running sum of weights and returns the first block whose cumulative range covers
        /// the value: weights 0.01 and 0.02 map 0.005 to the first block and 0.02 to the second. A
        /// value above the sum falls back to Stones.
        /// </summary>
        private EBlockType GetRareBlock(float pRandomValue)
        {
            float blockProbability = 0;
            float diapozon = 0;
            int indexTupleu = 0;
            int length = CConfigTerrain.blocksRareGeneratorData.Count;

            while (indexTupleu < length)
            {
                SolvoTix.Tuple<EBlockType, float> blockRareData =
                    CConfigTerrain.blocksRareGeneratorData[indexTupleu];

                blockProbability = blockRareData.Item2;
                diapozon += blockProbability;

                if (pRandomValue <= diapozon)
                {
                    return blockRareData.Item1;
                }

                indexTupleu++;
            }

            return EBlockType.Stones;
        }

        private void GenerateRandomPlant(int x, int y, int z)
        {
            //Low level plants
            int plantIndex = Random.Range(0, 1);

            switch (plantIndex)
            {
                case 0:
                    world.CreateBlock(EBlockType.Deadbush, x, y, z, SDirectionInfo.defaultDirection, ESource.BushGenerator);
                    break;
            }
        }

        private void GenerateMushroom(int x, int y, int z)
        {
            // Random.Range(0, 4) yields 0..3: 0 and 1 place a brown mushroom, 2 a red one and 3
            // nothing, so half of the calls give brown and a quarter give red.
            int mushroomIndex = Random.Range(0, 4);

            switch (mushroomIndex)
            {
                case 0:
                case 1:
                    world.CreateBlock(EBlockType.MushroomBrown, x, y, z, SDirectionInfo.defaultDirection, ESource.BushGenerator);
                    break;
                case 2:
                    world.CreateBlock(EBlockType.MushroomRed, x, y, z, SDirectionInfo.defaultDirection, ESource.BushGenerator);
                    break;
            }
        }
    }
}
