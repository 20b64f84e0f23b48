/*
 * Stores a chunk's blocks for JSON as two parallel lists, with positions in k and block data in v,
 * where entry i of v belongs to position i of k. Set replaces the contents from a block
 * dictionary. Both Add overloads append instead, either from another serialized chunk or from a
 * dictionary. SBlockInfo is the compact per-block record kept in v.
 */
using System;
using System.Collections.Generic;
using SolvoTix;

namespace CraftingDead
{
    [Serializable]
    public struct SBlockInfo
    {
        public EBlockType t;
        public EDirection f;
        public EDirection y;
        public ERotation x;
        public ERotation z;
        public short h;

        public SBlockInfo(EBlockType pBlockType, EDirection pDirection, EDirection pTextureDir, ERotation pRotationX, ERotation pRotationZ, short pHealth)
        {
            t = pBlockType;
            f = pDirection;
            y = pTextureDir;
            x = pRotationX;
            z = pRotationZ;
            h = pHealth;
        }

        public override string ToString()
        {
            return CStringBuilder.Instance.ToString("Type: ", t,", Block direction: ",f,", Texture direction: ",y,", X rotation: ",x,", Y rotation: ",z);
        }
    }

    [Serializable]
    public class CSerializedChunk : JsonSerializableBase
    {
        public List<CPosition3> k;
        public List<SBlockInfo> v;
        public bool p;

        /// <summary>
        /// Keeps the given lists themselves, so Set and both Add overloads need them to be
        /// non-null.
        /// </summary>
        public CSerializedChunk(List<CPosition3> keys, List<SBlockInfo> values, bool processed)
        {
            k = keys;
            v = values;
            p = processed;
        }

        public void Set(Dictionary<CPosition3, CBlock> pBlocks)
        {
            List<CPosition3> keys = k;
            List<SBlockInfo> values = v;

            // Clearing first makes Set a full replacement: a dictionary with 10 entries leaves
            // exactly 10 keys and 10 values.
            keys.Clear();
            values.Clear();

            foreach (KeyValuePair<CPosition3, CBlock> kvp in pBlocks)
            {
                keys.Add(kvp.Key);
                values.Add(kvp.Value.blockInfo);
            }
        }

        public void Add(CSerializedChunk pCSerializedChunk)
        {
            // A source whose lists differ in length is rejected whole: an error is logged and
            // nothing is appended, which keeps k and v the same length.
            if (pCSerializedChunk.k.Count != pCSerializedChunk.v.Count)
            {
                CDebug.LogError("CSerializedChunk: Keys (" + pCSerializedChunk.k.Count + ") != Values (" + pCSerializedChunk.v.Count + ")");
                return;
            }

            List<CPosition3> keys = k;
            List<SBlockInfo> values = v;

            int count = pCSerializedChunk.k.Count;
            for (int i = 0; i < count; i++)
            {
                keys.Add(pCSerializedChunk.k[i]);
                values.Add(pCSerializedChunk.v[i]);
            }
        }

        /// <summary>
        /// Unlike Set, this clears nothing, so a position already present can end up in the lists
        /// twice.
        /// </summary>
        public void Add(Dictionary<CPosition3, CBlock> pBlocks)
        {
            List<CPosition3> keys = k;
            List<SBlockInfo> values = v;

            foreach (KeyValuePair<CPosition3, CBlock> kvp in pBlocks)
            {
                keys.Add(kvp.Key);
                values.Add(kvp.Value.blockInfo);
            }
        }
    }
}
