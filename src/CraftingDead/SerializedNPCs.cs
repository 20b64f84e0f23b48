/*
 * Serializable container for NPC records; Init creates the empty list and returns the instance so
 * the call can be chained.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
    [System.Serializable]
    public class SerializedNPCs : JsonSerializableBase
    {
        public List<CSerializedNPC> npcs;
        public SerializedNPCs Init()
        {
            npcs = new List<CSerializedNPC>();
            return this;
        }
    }
}
