/*
 * Keeps terrain chunks around the player as the player moves, recycling far chunks into a pool and
 * asking the chunk generator for newly visible columns. Update compares the player's chunk in x
 * and z with the last one. On a change, or after SetChunkVisibility, it first removes chunks
 * beyond the visibility distance and then requests columns around the new position. Removed chunks
 * go into chunksQueue, and ReceiveNewChunk hands them out again before creating new ones.
 */
using System.Collections.Generic;

using UnityEngine;

using SolvoTix;

namespace CraftingDead
{
    public class CChunkRecycler : CMonoBehaviour
    {
        public CChunkGenerator chunkGenerator
        {
            get;
            private set;
        }

        private Transform playerTransform;

        private CWorld world;

        /// <summary>
        /// Pool of unused chunks: filled by PreinstantiateChunks and RecycleChunk, drained by
        /// ReceiveNewChunk.
        /// </summary>
        private Queue<CChunk> chunksQueue;

        /// <summary>
        /// Reused buffer, so chunks are recycled only after the enumeration of currentChunks has
        /// finished.
        /// </summary>
        private List<CChunk> chunksToRemove;

        private CPosition3 oldChunkPosition;

        /// <summary>
        /// Distance in blocks from the player's chunk beyond which a chunk is removed.
        /// </summary>
        private int lastVisibleChunkPos;

        private int chunksVisibility;

        private bool chunksVisibilityChanged;

        private void Awake()
        {
            var inGameController = CSingleton<CInGameController>.Instance;
            world = inGameController.world;
            playerTransform = inGameController.playerTransform;
            chunksQueue = new Queue<CChunk>();
            chunkGenerator = new CChunkGenerator();
            chunksToRemove = new List<CChunk>();

            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
        }

        public void PreinstantiateChunks(int pChunksCount)
        {
            for (int i = 0; i < pChunksCount; i++)
            {
                chunksQueue.Enqueue(world.CreateNewChunk());
            }
        }

        /// <summary>
        /// lastVisibleChunkPos keeps one extra chunk of margin: a visibility of 3 gives (3 + 1) *
        /// LENGTH, so a chunk four lengths away stays and one farther away goes. The flag forces a
        /// refresh on the next Update.
        /// </summary>
        public void SetChunkVisibility(int pChunksVisibility)
        {
            chunksVisibility = pChunksVisibility;
            lastVisibleChunkPos = (pChunksVisibility + 1) * CChunk.LENGTH;

            chunksVisibilityChanged = true;
        }

        /// <summary>
        /// Records the player's current chunk and enables the component, so Update starts comparing
        /// positions only once the world exists.
        /// </summary>
        public void OnWorldGenerated()
        {
            Vector3 pPosition = playerTransform.position;

            oldChunkPosition = CWorld.GetClosestChunkPosition(
                new CPosition3((int)pPosition.x, (int)pPosition.y, (int)pPosition.z));

            enabled = true;
        }

        /// <summary>
        /// The chunk is initialised with its block position but keyed in currentChunks by chunk
        /// index; with a length of 16, position (32, 16, -48) becomes key (2, 1, -3).
        /// </summary>
        public CChunk ReceiveNewChunk(CPosition3 pPosition)
        {
            CChunk chunk = chunksQueue.Count > 0 ? chunksQueue.Dequeue() : world.CreateNewChunk();

            chunk.Init(pPosition);
            pPosition.x /= CChunk.LENGTH;
            pPosition.y /= CChunk.LENGTH;
            pPosition.z /= CChunk.LENGTH;
            world.currentChunks.Add(pPosition, chunk);

            return chunk;
        }

        private void Update()
        {
            CPosition3 chunkPosition = CWorld.GetClosestChunkPosition(playerTransform.position);

            // Vertical movement alone never triggers a refresh, because only x and z are compared.
            if (chunkPosition.x != oldChunkPosition.x ||
                chunkPosition.z != oldChunkPosition.z ||
                chunksVisibilityChanged)
            {
                chunksVisibilityChanged = false;

                oldChunkPosition = chunkPosition;

                //Remove first, so chunkPositions is free
                RemoveOldChunks(chunkPosition);
                //Create new chunks in main thread
                CreateNewChunks(chunkPosition);
            }
        }

        private void RemoveOldChunks(CPosition3 chunkPosition)
        {
            var pos = CPosition2.zero;
            foreach (KeyValuePair<CPosition3, CChunk> pair in world.currentChunks)
            {
                CPosition3 chunkPos = pair.Value.position;

                // Removal uses a square in x and z around the player's chunk. It also clears the
                // column key, so GenerateVerticalChunks handles the column again when it comes
                // back into range.
                if (chunkPos.x - chunkPosition.x > lastVisibleChunkPos ||
                    chunkPos.x - chunkPosition.x < -lastVisibleChunkPos ||
                    chunkPos.z - chunkPosition.z > lastVisibleChunkPos ||
                    chunkPos.z - chunkPosition.z < -lastVisibleChunkPos)
                {   
                    CChunk chunk = world.GetChunkByChunkPosition(chunkPos);

                    if (chunk.IsNull())
                        continue;

                    chunksToRemove.Add(chunk);
                    pos.x = chunkPos.x / CChunk.LENGTH;
                    pos.y = chunkPos.z / CChunk.LENGTH;
                    world.currentProcessedChunks2D.Remove(pos);
                }
            }

            int length = chunksToRemove.Count;
            for (int i = 0; i < length; i++)
            {
                RecycleChunk(chunksToRemove[i]);
            }
            chunksToRemove.Clear();
        }

        public void RecycleChunk(CChunk chunk)
        {
            if(chunk.needsToLoad) // still loding no need to wait and  also prevents recursive pooling (I saw that once)
            {
                return;
            }
            world.RemoveChunk(chunk);
            chunksQueue.Enqueue(chunk);
        }

        private void CreateNewChunks(CPosition3 chunkPosition)
        {
            // Offsets come in chunk units around zero and are scaled by LENGTH and shifted to the
            // player's chunk; the loop starts at index 1, so the first returned offset is not
            // requested here.
            CPosition2[] positionsNearbyOfRange = CUtility.GetNearPositionsToRange(CPosition2.zero, chunksVisibility);
            for (int i = 1; i < positionsNearbyOfRange.Length; ++i)
            {
                CPosition2 chunkPos2d = positionsNearbyOfRange[i];
                chunkPos2d.x *= CChunk.LENGTH;
                chunkPos2d.x += chunkPosition.x;
                chunkPos2d.y *= CChunk.LENGTH;
                chunkPos2d.y += chunkPosition.z;

                chunkGenerator.GenerateVerticalChunks(chunkPos2d.x, chunkPos2d.y, ESource.ChunkRecycler);
            }
        }
    }
}
