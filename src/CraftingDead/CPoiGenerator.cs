/*
 * Caches point-of-interest layouts by name and writes them into the world as blocks, returning
 * each structure's footprint so the chunk generator can shape terrain around it. The constructor
 * loads every configured layout, and UpdatePoi replaces one entry. GeneratePoi offsets each stored
 * block by the target position, and SetPoi adds a check for a point-sized footprint. LoadMap and
 * LoadPoi prepare the editor scene before a map or a single structure is shown.
 */
using System.Collections.Generic;
using SolvoTix;

namespace CraftingDead
{
    public class CPoiGenerator
    {
        private CWorld world;
        /// <summary>
        /// Keyed by layout name. Outside the POI editor GeneratePoi reads it, and a name that was
        /// never loaded throws from the dictionary indexer.
        /// </summary>
        private Dictionary<string, CSerializedPoi> poiCache;

        public CPoiGenerator(CWorld pWorld)
        {
            string[] poiNames = CConfigTerrain.GetAllPoiNames();
            world = pWorld;
            poiCache = new Dictionary<string, CSerializedPoi>(poiNames.Length);

            foreach (var poiName in poiNames)
                UpdatePoi(poiName);
        }

        public void UpdatePoi(string pPoiName)
        {
            UpdatePoi(pPoiName, CStorage.LoadPoi(pPoiName));
        }

        public void UpdatePoi(string pPoiName, CSerializedPoi pPoiData)
        {
            // Assignment through the indexer adds or overwrites, so a repeated name keeps the
            // latest data.
            poiCache[pPoiName] = pPoiData;
        }

        public bool GeneratePoi(CWorld pWorld, CPosition3 pBlockPosition, string pPoiName)
        {
            SPoiPosInfo poiInfo;
            return GeneratePoi(pWorld, pBlockPosition, pPoiName, out poiInfo);
        }

        public bool GeneratePoi(CWorld pWorld, CPosition3 pBlockPosition, string pPoiName, out SPoiPosInfo pPoiInfo)
        {
            CSerializedPoi poiData;

            // In the POI editor, the layout is read from storage on every call, so edits appear
            // without refreshing the cache.
            if (pWorld.gameMode == CCraftingDead.EGameMode.EditorPoi)
                poiData = CStorage.LoadPoi(pPoiName);
            else
                poiData = poiCache[pPoiName];

            // Entries 0 and 1 of _k hold the footprint's minimum and maximum in x/z. Placed blocks
            // start at index 2, with _v giving the block type at the same index.
            pPoiInfo = new SPoiPosInfo(
                new CPosition2(poiData._k[0].x, poiData._k[0].z),
                new CPosition2(poiData._k[1].x, poiData._k[1].z));
            var positionsLength = poiData._k.Length;
            for (int i = 2; i < positionsLength; i++)
            {
                CPosition3 localBlockPosition = poiData._k[i];

                localBlockPosition.x += pBlockPosition.x;
                localBlockPosition.y += pBlockPosition.y;
                localBlockPosition.z += pBlockPosition.z;

                pWorld.CreateBlock(poiData._v[i], localBlockPosition, ESource.PoiGenerator);
            }

            return true;
        }

        public bool SetPoi(CPosition3 pPosition, string poi, out SPoiPosInfo limits)
        {
            if (GeneratePoi(world, pPosition, poi, out limits))
            {
                // GeneratePoi only returns true, so SetPoi fails exactly when the footprint's
                // minimum and maximum are the same point.
                if (limits.limitMin.x == limits.limitMax.x && limits.limitMin.y == limits.limitMax.y)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public void LoadMap(string pName)
        {
            CInGameController inGameController = CSingleton<CInGameController>.Instance;
            foreach(KeyValuePair<CPosition3, CChunk> chunkPair in inGameController.world.currentChunks)
            {
                //Empty chunk prefab, but dont remove it: it stays active to show the map's blocks
                chunkPair.Value.Disable();
                chunkPair.Value.gameObject.SetActive(true);
            }

            //Load map dimensions
            CSingleton<CCraftingDead>.Instance.storage.LoadWorld(pName, false);

            //Generate dummy chunks without content
            int cPlainWorldSizeX = inGameController.world.EditorMapSize.x;
            int cPlainWorldSizeZ = inGameController.world.EditorMapSize.z;
            int groundHeight = inGameController.world.EditorMapSize.y;

            CPosition3 firstChunkPos;
            CPosition3 lastChunkPos;

            firstChunkPos = CWorld.GetClosestChunkPosition(-cPlainWorldSizeX, 0, -cPlainWorldSizeZ);
            lastChunkPos = CWorld.GetClosestChunkPosition(cPlainWorldSizeX, 0, cPlainWorldSizeZ);

            for (int x = firstChunkPos.x; x <= lastChunkPos.x; x += CChunk.LENGTH)
            {
                for (int z = firstChunkPos.z; z <= lastChunkPos.z; z += CChunk.LENGTH)
                {
                    inGameController.levelGenerator.GeneratePlainVerticalChunks(x, z, groundHeight);
                }
            }

            //SetEditorHelpers
            inGameController.levelGenerator.SetEditorHelpers();
        }

        public void LoadPoi(string pName)
        {            
            var inGamemanager = CSingleton<CInGameController>.Instance;
            var chunksVisibility = inGamemanager.levelGenerator.chunksVisibility;

            foreach (KeyValuePair<CPosition3, CChunk> chunkPair in inGamemanager.world.currentChunks)
            {
                CChunk chunk = chunkPair.Value;

                // The bounds keep only world columns from -chunksVisibility to chunksVisibility -
                // 1 inside each chunk. With a visibility of 20 and a chunk length of 16, a chunk
                // at x = -32 gets local x 12..15 (world -20..-17), one at 16 gets 0..3, and one at
                // 32 gets an empty range.
                int minX = System.Math.Abs(chunk.position.x < -chunksVisibility ? chunk.position.x + chunksVisibility : 0);

                int maxX = chunk.position.x + CConstants.cChunkSize > chunksVisibility ? minX + (chunksVisibility - chunk.position.x) : CConstants.cChunkSize;

                int minZ = System.Math.Abs(chunk.position.z < -chunksVisibility ? chunk.position.z + chunksVisibility : 0);

                int maxZ = chunk.position.z + CConstants.cChunkSize > chunksVisibility ? minZ + (chunksVisibility - chunk.position.z) : CConstants.cChunkSize;

                // not generated edges of chunk to visibility 
                // and always deleting all height blocks
                // just to quess what env is there.

                for (int x = minX; x < maxX; x++)
                {
                    for (int z = minZ; z < maxZ; z++)
                    {
                        // Bedrock is laid at local y = 0 unless that cell already holds grass.
                        CBlock bottomBlock = chunk.GetBlock(x, 0, z, false);
                        if (bottomBlock == null || bottomBlock.type != EBlockType.Grass)// dont draw under grass top layer!
                            inGamemanager.world.CreateBlock(EBlockType.DarkMaterial, chunk.position.x + x, 0, chunk.position.z + z, SDirectionInfo.defaultDirection, ESource.PoiGenerator);
                    }
                }

                // Every block in the chunk is then removed, except layer 0 of chunks whose
                // transform sits at y = 0, so only that floor remains when the structure is placed
                // at the origin.
                for (int x = 0; x < CConstants.cChunkSize; x++)
                {
                    for (int z = 0; z < CConstants.cChunkSize; z++)
                    {
                        for (int y = 0; y < CConstants.cChunkSize; y++)
                        {
                            if (y == 0 && (int)chunk.transform.position.y == 0) {
                                continue; // bedrock below zero!
                            }
                            CBlock block = chunk.GetBlock(x, y, z, false);
                            if (block != null)
                            {
                                chunk.RemoveBlock(new CPosition3(x, y, z), ESource.PoiGenerator);
                            }
                        }
                    }
                }
            }
            GeneratePoi(inGamemanager.world, CPosition3.zero, pName);
        }
    }
}
