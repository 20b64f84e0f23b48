/*
 * Origins such as player, generators and loaders, with explicit values 0 to 10, so reordering the
 * members does not change any number.
 */
using UnityEngine;

namespace CraftingDead
{
	public enum ESource
	{
		PlayerOrNPC = 0,
		ChunkRecycler = 1,
		WorldGenerator = 2,
		BushGenerator = 3,
		TreeGenerator = 4,
		PoiGenerator = 5,
		PoiTerrainGenerator = 6,
		DiskLoader = 7,
		FastBuilder = 8,
		InitLoader = 9,
		RespawnLoader = 10
	}
}
