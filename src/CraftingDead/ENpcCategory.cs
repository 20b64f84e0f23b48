/*
 * Splits NPCs into none, friendly and enemy, numbered 0 to 2.
 */
using UnityEngine;

namespace CraftingDead
{
	public enum ENpcCategory
	{
		None,
		Friendly,
		Enemy
	}
}
