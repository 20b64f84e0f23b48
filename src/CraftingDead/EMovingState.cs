using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// Movement and activity states, numbered 0 to 7 in declaration order.
	/// </summary>
	public enum EMovingState
	{
		None,
		Standing,
		Walking,
		Attacking,
		Dead,
		Running,
		Eating,
		Following
	}
}
