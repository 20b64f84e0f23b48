/*
 * Flattens the blocks of several chunks into one pair of arrays, shifting each block by its
 * chunk's position, and places the bounding box of the result at the front.
 */
using System.Collections.Generic;

namespace CraftingDead
{
    [System.Serializable]
    public class CSerializedPoi : JsonSerializableBase
    {
        public CPosition3[] _k;
        public SBlockInfo[] _v;

        /// <summary>
        /// pBlocks and pChunkPos pair up by index, so pChunkPos needs at least as many entries as
        /// pBlocks.
        /// </summary>
        public CSerializedPoi(List<Dictionary<CPosition3, CBlock>> pBlocks, List<CPosition3> pChunkPos)
        {
            List<CPosition3> positions = new List<CPosition3>();
            List<SBlockInfo> blocks = new List<SBlockInfo>();

            int maxX = int.MinValue;
            int maxY = int.MinValue;
            int maxZ = int.MinValue;
            int minX = int.MaxValue;
            int minY = int.MaxValue;
            int minZ = int.MaxValue;
            for (int b = 0; b < pBlocks.Count; b++)
            {
                Dictionary<CPosition3, CBlock> blockDict = pBlocks[b];
                CPosition3 offset = pChunkPos[b];
                foreach (KeyValuePair<CPosition3, CBlock> block in blockDict)
                {
                    // Blocks at global height zero are left out and do not count toward the
                    // bounds.
                    if (block.Value.globalPosition.y == 0)
                        continue;

                    // A block at local (1,2,3) in a chunk at (16,0,0) is stored at (17,2,3).
                    CPosition3 pos = block.Key + offset;

                    if (maxX < pos.x) maxX = pos.x;
                    if (maxY < pos.y) maxY = pos.y;
                    if (maxZ < pos.z) maxZ = pos.z;

                    if (minX > pos.x) minX = pos.x;
                    if (minY > pos.y) minY = pos.y;
                    if (minZ > pos.z) minZ = pos.z;

                    positions.Add(pos);
                    blocks.Add(block.Value.blockInfo);
                }
            }

            // Index 0 holds the minimum corner and index 1 the maximum, each paired with a default
            // SBlockInfo, so real blocks start at index 2. If no block is kept, the minimum stays
            // int.MaxValue and the maximum int.MinValue.
            positions.Insert(0, new CPosition3(minX, minY, minZ));
            blocks.Insert(0, new SBlockInfo());
            positions.Insert(1, new CPosition3(maxX, maxY, maxZ));
            blocks.Insert(1, new SBlockInfo());
            
            _k = positions.ToArray();
            _v = blocks.ToArray();
        }
    }
}
