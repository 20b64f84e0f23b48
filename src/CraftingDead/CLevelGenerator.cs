/*
 * Creates the starting terrain around a point and reports progress as a percentage through
 * coroutine yields. The terrain is either dynamic noise-based chunks built through the shared
 * CChunkGenerator or a flat plain of fixed size. Start switches the terrain type to Plain in the
 * POI and map editors, and GenerateLevel then drives the matching coroutine. CPoiGenerator.LoadMap
 * also calls GeneratePlainVerticalChunks directly, and SetEditorHelpers positions the editor
 * markers and scales the world border collider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolvoTix;

namespace CraftingDead
{
    //Base level generator
    public class CLevelGenerator : CMonoBehaviour
    {
        [SerializeField, Tooltip("Kostka oznacujici center editoru")]
        private GameObject editorHelpers;

        [SerializeField, Tooltip("Collider sveta")]
        private GameObject worldBorders;

        private CWorld world;
        
        private CChunkGenerator chunkGenerator;

        [SerializeField, Tooltip("Typ generovaneho sveta")]
        private ETerrainType terrainType = ETerrainType.Dynamic;

        public int chunksVisibility { get; private set; }

        /// <summary>
        /// Visibility counts chunks on each side of the centre, so a visibility of 2 gives a line
        /// of 5 chunks and 25 chunks in total.
        /// </summary>
        public int lineChunksCount
        {
            get
            {
                return 2 * chunksVisibility + 1;
            }
        }

        public int totalChunksCount 
        {
            get
            {
                var l = lineChunksCount;
                return l * l;
            }
        }

        public ETerrainType generatorType
        {
            get
            {
                return terrainType;
            }
        }

        private void Awake()
        {
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
        }

        private void Start()
        {
            var inGameController = CSingleton<CInGameController>.Instance;
            world = inGameController.world;
            // The generator is borrowed from the recycler, so this relies on CChunkRecycler.Awake
            // having created it.
            chunkGenerator = inGameController.chunkRecycler.chunkGenerator;

            if(inGameController.gameMode == CCraftingDead.EGameMode.EditorPoi ||
                inGameController.gameMode == CCraftingDead.EGameMode.EditorMap)
            {
                terrainType = ETerrainType.Plain;
            }
        }

        public void SetChunkVisibility(int pChunksVisibility)
        {
            chunksVisibility = pChunksVisibility;
        }

        public void SetEditorHelpers()
        {
            if(CScriptableSingleton<CConfigDebug>.Instance.gameMode == CCraftingDead.EGameMode.EditorPoi ||
                CScriptableSingleton<CConfigDebug>.Instance.gameMode == CCraftingDead.EGameMode.EditorMap)
            {
                if (!CScriptableSingleton<CConfigDebug>.Instance.noEditorModeHelpers)
                {
                    editorHelpers.SetActive(true);

                    // The helper sits on the map's top layer, y = EditorMapSize.y - 1. Its second
                    // and third children are stretched along x and z to a fifth of the map size.
                    editorHelpers.transform.position = new Vector3(0, world.EditorMapSize.y - 1, 0);

                    float axisX = (float)world.EditorMapSize.x * 0.2f;
                    float axisZ = (float)world.EditorMapSize.z * 0.2f;

                    editorHelpers.transform.GetChild(1).localScale = new Vector3(axisX, 0.6f, 0.005f);
                    editorHelpers.transform.GetChild(2).localScale = new Vector3(0.005f, 0.6f, axisZ);
                }

                if(CScriptableSingleton<CConfigDebug>.Instance.gameMode == CCraftingDead.EGameMode.EditorMap)
                {
                    // The border spans the map from -size to size, which is 2 * size + 1 blocks,
                    // divided by 10; a size of 30 gives a scale of 6.1.
                    worldBorders.transform.localScale = new Vector3((float)(world.EditorMapSize.x * 2 + 1) / 10, 1, (float)(world.EditorMapSize.z * 2 + 1) / 10);
                }
            }
        }

        /// <summary>
        /// Runs the chosen generator to completion, forwarding each yielded progress value to the
        /// caller.
        /// </summary>
        public IEnumerator GenerateLevel(int x, int z, ESource pSource)
        {
            IEnumerator wokingCoroutine = null;
            
            switch (terrainType)
            {
                case ETerrainType.Plain: 
                    if (CScriptableSingleton<CConfigDebug>.Instance.gameMode ==CCraftingDead.EGameMode.EditorMap)
                        wokingCoroutine = GeneratePlainBlocks(true, world.EditorInsideBlock, world.EditorTopBlock);
                    else
                        wokingCoroutine = GeneratePlainBlocks(false, EBlockType.Ground, EBlockType.Grass);

                    break;
                case ETerrainType.Dynamic: wokingCoroutine = GenerateDynamicInitialChunks(x, z, pSource); break;
            }

            while(wokingCoroutine.MoveNext())
            {
                yield return wokingCoroutine.Current;
            }
        }

        private IEnumerator GenerateDynamicInitialChunks(int centerX, int centerZ, ESource pSource)
        {
            // pocet chunku v radku (i sloupci)
            var chunksToMove = lineChunksCount;
            // pro prepocet na procenta
            float totalChunksF = chunksToMove*chunksToMove/100f;
            // Dividing the chunk count by 100 makes ++index / totalChunksF a percentage: with 25
            // chunks, the fifth yield returns 20 and the last returns 100.
            int index = 0;
            // nactu do limitu (velikosti) svetu, ktera je urcena podle aktualni hry (multiplayer, hosting sveta atd)
            int limit = CConstants.cChunkSize * chunksVisibility;

            // The square from nearestChunk - limit to nearestChunk + limit is walked in
            // CChunk.LENGTH steps, with one column per yield.
            CPosition3 nearestChunk = CWorld.GetClosestChunkPosition(centerX, 0, centerZ);

            int minX = -limit + nearestChunk.x;
            int maxX = limit + nearestChunk.x;
            int minZ = -limit + nearestChunk.z;
            int maxZ = limit + nearestChunk.z;

            for (int x = minX; x <= maxX; x += CChunk.LENGTH)
            {
                for (int z = minZ; z <= maxZ; z += CChunk.LENGTH)
                {
                    chunkGenerator.GenerateVerticalChunks(x, z, pSource);
                    yield return ++index / totalChunksF;
                }
            }
        }

        private IEnumerator GeneratePlainBlocks(bool pCustomSize = false, EBlockType pInsideBlock = EBlockType.Ground, EBlockType pTopBlock = EBlockType.Grass)
        {
            int cPlainWorldSizeX;
            int cPlainWorldSizeZ;
            int groundHeight;

            if (pCustomSize)
            {
                cPlainWorldSizeX = world.EditorMapSize.x;
                cPlainWorldSizeZ = world.EditorMapSize.z;
                groundHeight = world.EditorMapSize.y;
            }
            else
            {
                // Without a custom size, the plain spans -30..30 in x and z with a single layer.
                cPlainWorldSizeX = 30;
                cPlainWorldSizeZ = 30;
                groundHeight = 1;
            }
             
            float totalChunksF = Mathf.Pow(Mathf.Ceil(cPlainWorldSizeX / (float)CConstants.cChunkSize) * 2, 2) / 100;
            int index = 0;
            // The first and last chunk corners cover -size..size; the progress denominator above
            // uses only the x size.
            CPosition3 firstChunkPos = CWorld.GetClosestChunkPosition(-cPlainWorldSizeX, 0, -cPlainWorldSizeZ);
            CPosition3 lastChunkPos = CWorld.GetClosestChunkPosition(cPlainWorldSizeX, 0, cPlainWorldSizeZ);

            for (int x = firstChunkPos.x; x <= lastChunkPos.x; x += CChunk.LENGTH)
            {
                for (int z = firstChunkPos.z; z <= lastChunkPos.z; z += CChunk.LENGTH)
                {
                    GeneratePlainVerticalChunks(x, z, groundHeight, pCustomSize, pInsideBlock, pTopBlock);
                    yield return ++index / totalChunksF;
                }
            }
        }

        /// <summary>
        /// Lays a flat column of blocks, clipped to the rectangle -width..width by -depth..depth.
        /// If the column is already in allProcessedChunks2D, it is loaded from storage instead.
        /// </summary>
        public void GeneratePlainVerticalChunks(int pChunkPosX, int pChunkPosZ, int pHeight, bool pCustomSize = false, EBlockType pInsideBlock = EBlockType.Ground, EBlockType pTopBlock = EBlockType.Grass)
        {
            var storage = CSingleton<CCraftingDead>.Instance.storage;
            CBitField64 chunksProcessed = (ulong)0;

            if (world.allProcessedChunks2D.TryGetValue(new CPosition2(pChunkPosX / CChunk.LENGTH, pChunkPosZ / CChunk.LENGTH), out chunksProcessed)) //Chunky jsou vygenerovane
            {
                // The final argument is false only when the editor is loading a map.
                storage.LoadVerticalChunks(pChunkPosX, pChunkPosZ, chunksProcessed, world, ESource.InitLoader, !world.EditorLoadMap);
                return;
            }

            int pWidth;
            int pWorldDepth;

            if(pCustomSize)
            {
                pWidth = world.EditorMapSize.x;
                pWorldDepth = world.EditorMapSize.z;
            } else
            {
                pWidth = 30;
                pWorldDepth = 30;
            }

            // Bounds are clamped to the map, and the exclusive upper bound width + 1 keeps the
            // edge at +width: width 30 and a chunk corner at 16 with length 16 give x from 16 to
            // 30.
            int pMinX = pChunkPosX >= -pWidth ? pChunkPosX : -pWidth;
            int pMinZ = pChunkPosZ >= -pWorldDepth ? pChunkPosZ : -pWorldDepth;

            int pMaxX = Mathf.Min(pChunkPosX + CChunk.LENGTH, pWidth + 1);
            int pMaxZ = Mathf.Min(pChunkPosZ + CChunk.LENGTH, pWorldDepth + 1);

            //protoze spodni vrstva je bedrock - s prvni vrsnu tisic let nebudu delat nic
            pHeight -= 1;

            // After the decrement, a height of h gives pInsideBlock at y = 0..h-2 and pTopBlock at
            // h-1; a height of 1 leaves only the top block at y = 0.
            for (int x = pMinX; x < pMaxX; x ++)
                for (int z = pMinZ; z < pMaxZ; z ++)
                {
                    for (int y = 0; y < pHeight; y ++)
                    {
                        world.CreateBlock(pInsideBlock, x, y, z, SDirectionInfo.defaultDirection, ESource.InitLoader);
                    }

                    world.CreateBlock(pTopBlock, x, pHeight, z, SDirectionInfo.defaultDirection, ESource.InitLoader);
                }

            //Chunky byly dokonceny
            foreach (KeyValuePair<CPosition3, CChunk> pair in world.currentChunks)
            {
                // Every chunk in currentChunks is flagged processed, not only those of this
                // column.
                pair.Value.processed = true;
            }
        }
    }
}
