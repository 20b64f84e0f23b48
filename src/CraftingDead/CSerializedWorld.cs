/*
 * Captures a world's saved state: game mode, seed, map size, the processed 2D chunk map, door
 * states, chests and the day cycle. Init creates the empty lists and Set refills them from a world
 * and a day controller, so Init or deserialization must come first. Dictionaries are stored as
 * parallel key and value lists.
 */
using System.Collections.Generic;
using SolvoTix;

namespace CraftingDead
{
    [System.Serializable]
    public class CSerializedWorld : JsonSerializableBase
    {
        /// <summary>
        /// This field initializer applies to every new instance, so each save carries 6 unless
        /// something overwrites it.
        /// </summary>
        public int version = 6;
        public List<CPosition2> map2D;
        public List<ulong> map2D_chunkBitArray;
        public CCraftingDead.EGameMode gameMode;
        public int seed;
        public CPosition3 mapSize;
        public List<CPosition3> doors_k;
        public List<bool> doors_v;

        public float seconds;
        public CSerializedChests serializedChests;
        public bool isDay;
        public int dayCount;



        public CSerializedWorld Init()
        {
            map2D = new List<CPosition2>();
            map2D_chunkBitArray = new List<ulong>();
            doors_k = new List<CPosition3>();
            doors_v = new List<bool>();
            serializedChests = new CSerializedChests().Init();
            return this;
        }

        public CSerializedWorld Set(CWorld pWorld, CDayController pDayController)
        {
            gameMode = pWorld.gameMode;
            mapSize = pWorld.EditorMapSize;
            seed = pWorld.Seed;

            map2D.Clear();
            map2D_chunkBitArray.Clear();
            
            foreach (var kvp in pWorld.allProcessedChunks2D)
            {
                map2D.Add(kvp.Key);
                // Each chunk value is cast to ulong for the serializable list; entry i belongs to
                // map2D entry i.
                map2D_chunkBitArray.Add((ulong)kvp.Value);
            }
            
            doors_k.Clear();
            doors_v.Clear();

            foreach (var kvp in pWorld.doorStateMap)
            {
                doors_k.Add(kvp.Key);
                doors_v.Add(kvp.Value);
            }
            
            serializedChests.chests.Clear();
            // The list is cleared first so chests removed from the world drop out, and each
            // remaining chest serializes itself through Save.
            foreach (var kvp in pWorld.chestMap)
            {
                serializedChests.chests.Add(kvp.Value.Save());
            }
            
            seconds = pDayController.seconds;
            isDay = pDayController.isDay;
            dayCount = pDayController.dayCount;
            return this;
        }
    }
}
