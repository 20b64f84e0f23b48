using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// Two terrain kinds: Plain at 0 and Dynamic at 1.
	/// </summary>
	public enum ETerrainType
	{
		Plain,
		Dynamic
	}
}
