/*
 * Contract for anything that takes a DamageInfo hit and reports whether it is alive or dead.
 */
using UnityEngine;

namespace CraftingDead
{
	public interface IDamageable
	{
		bool GetDamage(DamageInfo pDamageInfo);
		bool alive { get; }
		bool dead { get; }
	}
}
