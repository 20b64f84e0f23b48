/*
 * Holds a world's chests in serializable form and turns them back into position lists or chest
 * objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
    [Serializable]
    public class CSerializedChests : JsonSerializableBase
    {
        public List<CSerializedChest> chests;
        public CSerializedChests Init()
        {
            chests = new List<CSerializedChest>();
            return this;
        }

        /// <summary>
        /// Both getters need chests to be filled first, by Init or by deserialization; an empty
        /// list gives an empty result.
        /// </summary>
        public List<CPosition3> GetChestsPositions()
        {
            List<CPosition3> listToReturn = new List<CPosition3>();
            for (int i = 0; i < chests.Count; i++)
                listToReturn.Add((CPosition3)chests[i].position);

            return listToReturn;
        }

        public List<CObjectChest> GetChestObjects()
        {
            List<CObjectChest> listToReturn = new List<CObjectChest>();
            for (int i = 0; i < chests.Count; i++)
            {
                // Each chest object is rebuilt from its stored position and then given the stored
                // items.
                CObjectChest chest = new CObjectChest(chests[i].position);
                chest.items = chests[i].items;
                listToReturn.Add(chest);
            }

            return listToReturn;
        }
    }
}
