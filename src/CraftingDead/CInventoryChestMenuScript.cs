/*
 * Shows the player's inventory inside the chest screen and, when an item is tapped, moves the
 * whole stack of that type into the open chest through the chest menu manager.
 */
using UnityEngine;
using SolvoTix;
using CraftingDead;

namespace CraftingDead
{
public class CInventoryChestMenuScript : CInventoryMenuScript {
		

	private void Awake()
	{
		// Takes the item list of the cross menu's inventory script, so this panel and that one
		// work on the same list.
		inventoryItemList = inventoryManager.inventoryMenuScript.inventoryItemList;
		CAssert.AutoCheck(this);
        wasInitialized = true;

        // Marks the cross menu inventory script as initialised as well, before the prefabs are
        // loaded.
        CInGameController.Instance.crossMenu.GetBlockManager().inventoryMenuScript.wasInitialized = true;
        LoadItemsPrefabs();
    }
    
    public override void SelectedItem(CInventoryItemComponent pInventoryItem)
    {
        if (selectedItem != null)
            HighlightItem(selectedItem, defaultFrame);
        selectedItem = pInventoryItem;
        HighlightItem(selectedItem, selectedFrame);

        CInGameController.Instance.chestMenu.MoveItemToChest(pInventoryItem.type, CInGameController.Instance.world.currentChest);
    }
}
}
