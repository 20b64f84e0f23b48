/*
 * Holds a chest's items at a fixed world position and mirrors changes into the in-game chest menu.
 * AddItem merges an amount into an existing entry of the same type, or appends a new entry and
 * loads its prefab. RemoveItem drops the first entry of a type, and LoadItemsToMenu pushes every
 * entry into the menu. Save packs the item list and the position into a CSerializedChest, and
 * ChestItem is the serializable pair of type and amount that is compared on both fields.
 */
#region USINGS

using System.Collections.Generic;
using UnityEngine;

#endregion

namespace CraftingDead
{
    public class CObjectChest
    {
        #region VARIABLES

        /// <summary>
        /// Holds at most one entry per type when filled only through AddItem, since AddItem merges
        /// amounts by type.
        /// </summary>
        public List<ChestItem> items;
        private readonly Vector3 position;
        private readonly CChestChestMenuScript chestMenuScript;

        #endregion

        #region METHODS

        public CObjectChest(Vector3 pPosition)
        {
            items = new List<ChestItem>();
            position = pPosition;
            // Cached menu used by LoadItemsToMenu; AddItem and RemoveItem look the menu up again
            // through CInGameController on each call.
            chestMenuScript = CInGameController.Instance.chestMenu.chestChestMenuScript;
        }

        public CSerializedChest Save()
        {
            // The list is handed over by reference, not copied.
            return new CSerializedChest
            {
                items = items,
                position = position,
            };
        }

        public override string ToString()
        {
            string lItems = string.Empty;
            foreach (ChestItem item in items)
            {
                lItems += item + ",";
            }
            return "Chest: " + lItems;
        }

        public void AddItem(ChestItem pItem)
        {
            ChestItem lItem = GetItem(pItem.type);
            if (lItem != null)
            {
                // An existing entry has the amounts added together, so 5 plus 3 leaves a single
                // entry of 8, and the menu is refreshed with the total.
                lItem.amount += pItem.amount;
                CInGameController.Instance.chestMenu.chestChestMenuScript.RefreshItem(pItem.type, lItem.amount);
                return;
            }

            items.Add(pItem);
            CInGameController.Instance.chestMenu.chestChestMenuScript.LoadItemPrefab(pItem.type);
            CInGameController.Instance.chestMenu.chestChestMenuScript.RefreshItem(pItem.type, pItem.amount);
        }

        public void RemoveItem(ChestItem pItem)
        {
            foreach (ChestItem lItem in items)
            {
                if (lItem.type == pItem.type)
                {
                    // Removes the whole entry whatever pItem.amount is; returning at once avoids
                    // continuing the foreach over a list that has just changed.
                    items.RemoveAt(items.IndexOf(lItem));
                    CInGameController.Instance.chestMenu.chestChestMenuScript.UnloadItemPrefab(pItem.type);
                    return;
                }
            }
        }

        public ChestItem GetItem(EBlockType pType)
        {
            foreach (ChestItem item in items)
            {
                if (item.type == pType)
                {
                    return item;
                }
            }
            return null;
        }

        public ChestItem GetItemOfType(EBlockType pType)
        {
            foreach (ChestItem item in items)
            {
                if (item.type == pType)
                {
                    return item;
                }
            }
            return null;
        }

        public void LoadItemsToMenu()
        {
            foreach (ChestItem item in items)
            {
                // Avoids loading a second prefab for a type the menu already shows.
                if (chestMenuScript.ContainsType(item.type))
                {
                    chestMenuScript.RefreshItem(item.type, item.amount);
                }
                else
                {
                    chestMenuScript.LoadItemPrefab(item.type);
                    chestMenuScript.RefreshItem(item.type, item.amount);
                }
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            CObjectChest otherChest = (CObjectChest)obj;
            // Equality needs the same position and every item of this chest present in the other
            // with equal type and amount; only this chest's items are looked up in the other.
            if (otherChest.position != position)
            {
                return false;
            }
            foreach (ChestItem item in items)
            {
                if (!(otherChest.items.Contains(item)))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            // The hash uses only the position, which agrees with Equals requiring equal positions.
            return position.GetHashCode();
        }

        #endregion
    }

    [System.Serializable]
    public class ChestItem
    {
        #region VARIABLES

        public EBlockType type;
        public int amount;

        #endregion

        #region METHODS

        public ChestItem(EBlockType type, int amount)
        {
            this.type = type;
            this.amount = amount;
        }

        public override string ToString()
        {
            return type + " [" + amount + "]";
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            ChestItem otherItem = (ChestItem)obj;
            // Items are equal only when both type and amount match, so the Contains call in
            // CObjectChest.Equals matches exact stacks only.
            return otherItem.type == type && otherItem.amount == amount;
        }

        public override int GetHashCode()
        {
            // The hash uses only the type, which agrees with Equals because equal items share a
            // type.
            return type.GetHashCode();
        }

        #endregion
    }
}
