/*
 * Shows the open chest's contents and, when an item is tapped, moves that item from the chest into
 * the player's inventory through the chest menu manager, which then reloads both panels.
 */
using UnityEngine;
using SolvoTix;
using CraftingDead;

namespace CraftingDead
{
public class CChestChestMenuScript : CInventoryMenuScript
{
        protected override CInventoryManager inventoryManager {
            get {
                return CInGameController.Instance.chestMenu;
            }
        }

        private void Awake()
        {
            CAssert.AutoCheck(this);

            wasInitialized = true;
            LoadItemsPrefabs();
        }

    public override void SelectedItem(CInventoryItemComponent pInventoryItem)
    {
		if (selectedItem != null)
			HighlightItem(selectedItem, defaultFrame);

        selectedItem = pInventoryItem;
        HighlightItem(selectedItem, selectedFrame);

        // Looks the chest entry up by the tapped item's type, so the whole stack of that type
        // leaves the chest, not just one unit.
        CInGameController.Instance.chestMenu.MoveItemFromChest(CInGameController.Instance.world.currentChest.GetItem(pInventoryItem.type), CInGameController.Instance.world.currentChest);
    }
}
}
