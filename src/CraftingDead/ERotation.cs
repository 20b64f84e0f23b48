using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// Each member's value equals its angle in degrees, so casting gives degrees directly.
	/// </summary>
	public enum ERotation
	{
		R0 = 0,
		R45 = 45,
		R60 = 60,		
		R90 = 90,
		R180 = 180,
		R270 = 270,
		R300 = 300,
		R315 = 315
	}
}
