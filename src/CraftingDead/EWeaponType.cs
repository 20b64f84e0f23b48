using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// Kinds of hitting item, from bare hand to arrow, stored as bytes.
	/// </summary>
	public enum EWeaponType : byte
	{
		Hand,
		Pickaxe,
		Axe,
		Shovel,
		Hammer,
		Sharp,
		Arrow
	}
}
