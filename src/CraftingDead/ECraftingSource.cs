/*
 * Two small enums: where crafting happens, and which crafting tab is shown.
 */
using UnityEngine;

namespace CraftingDead
{
	public enum ECraftingSource
	{
		None,
		CraftingTable,
		Furnace
	}

	public enum ECraftingTab
	{
		Favorite,
		Block,
		Weapon,
		Armor,
		Food,
		Other
	}
}
