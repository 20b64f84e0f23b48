using System;
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// Save record of one chest: its items and its world position.
	/// </summary>
	[Serializable]
	public class CSerializedChest
	{
		public List<ChestItem> items;
		public Vector3 position;
	}
}
