/*
 * Biome kinds; Field is the only value and, being first, equals 0.
 */
namespace CraftingDead {
	public enum EBiomeType {
		Field
	}
}
