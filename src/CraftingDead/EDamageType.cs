using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// Kinds of damage, stored as a byte and numbered 0 to 4.
	/// </summary>
	public enum EDamageType : byte
	{
		DamageSoft,
		DamageWood,
		DamageHard,
		DamageEnemy,
		DamageNone
	}
}
