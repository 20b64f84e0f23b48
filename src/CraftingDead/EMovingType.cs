/*
 * Kinds of locomotion: none, two legs, four legs, flying or swimming.
 */
namespace CraftingDead
{
	public enum EMovingType
	{
		None,
		TwoLegs,
		FourLegs,
		Flying,
		Swimming
	}
}
