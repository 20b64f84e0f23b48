using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// Six axis directions, four diagonals and None, each stored as a byte.
	/// </summary>
	public enum EDirection : byte
	{
		Up,		
		Down,
		Front,
		Back,
		Left,
		Right,
		LeftFrontDiag,
		LeftBackDiag,
		RightFrontDiag,
		RightBackDiag,
		None
	}
}
