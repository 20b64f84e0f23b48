/*
 * Three inventory and chest menu layouts, numbered 0 to 2.
 */
using UnityEngine;

namespace CraftingDead
{
	public enum Menu
	{
		InventoryCross,
		InventoryChest,
		ChestChest
	}
}
