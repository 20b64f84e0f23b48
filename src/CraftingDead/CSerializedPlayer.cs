using System;
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// Save record of the player. Init must run before the lists and the bottom bar are used.
	/// </summary>
	[Serializable]
	public class CSerializedPlayer : JsonSerializableBase
	{
		public Vector3 position;
		public Quaternion rotation;
		public Quaternion cameraRotation;
		public short health;
		public short armor;
		/// <summary>
		/// inventoryItemsKeys and inventoryItemsValues are parallel lists: a block type and its
		/// inventory entry share an index.
		/// </summary>
		public List<EBlockType> inventoryItemsKeys;
		public List<SInventoryItem> inventoryItemsValues;
		/// <summary>
		/// One slot per bottom bar item, copied by index.
		/// </summary>
		public EBlockType[] bottomBarItems;
		public int bottomBarItemSelected;

		/// <summary>
		/// Returns itself so a new instance can be created and initialised in one expression.
		/// </summary>
		public CSerializedPlayer Init()
		{
			inventoryItemsKeys = new List<EBlockType>();
			inventoryItemsValues = new List<SInventoryItem>();
			bottomBarItems = new EBlockType[CConfigGame.Player.C_BOTTOM_BAR_ITEM_COUNT];
			return this;
		}
	}
}
