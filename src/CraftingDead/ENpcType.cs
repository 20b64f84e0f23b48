using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// NPC kinds, numbered from None at 0 through Zombie at 11.
	/// </summary>
	public enum ENpcType
	{
		None,
		ZombieFatBoy,
		Sheep,
		Horse,
		Cow,
		Skeleton,
		ZombieBee,
		ZombieSpider,
		FingerDog,
		ZombieBasicPro,
		Chicken,
		Zombie
	}
}
