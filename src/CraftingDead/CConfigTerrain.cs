/*
 * Terrain constants for vegetation chances, generation heights and rare ores, plus the list of
 * points of interest. GetRandomPoi picks a POI name for a biome by walking that list with one
 * random draw.
 */
using System.Collections.Generic;
using System.Linq;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	public static class CConfigTerrain
	{
		public const int C_RARE_BLOCKS_GROUP_COUNT = 4;
		
		//	Chance
		public const float C_GRASS_PROBABILITY = 0.06f;
		public const float C_MUSHROOM_PROBABILITY = 0.0025f;
		public const float C_TREES_PROBABILITY_MIN = 0f;
		public const float C_TREES_PROBABILITY_MAX = 0.016f;
		public const float C_TREE_SMALL_PROBABILITY = 0.6f;
		public const float C_TREE_MEDIUM_PROBABILITY = 0.25f;

		//	Height
		public const int C_GEN_MIN_HEIGHT = 5;
		public const int C_GEN_MAX_HEIGHT = 30;
		public const int C_RARES_MIN_HEIGHT = 4;
		public const int C_RARES_MAX_HEIGHT = 10;
		public const int C_RARES_HEIGHT_DIFF = 6;

		//	Poi
		public const int C_PLAIN_WORLD_SIZE = 30;

		/// <summary>
		/// Returns the names in list order, for every biome.
		/// </summary>
		public static string[] GetAllPoiNames()
		{
			return biotopPoi.Select(x => x.name).ToArray();
		}

		/// <summary>
		/// Works as a roulette over a single draw: each entry for the biome either takes rand or
		/// takes its share off it. With rand 0.01 for Field: 0.0003 leaves 0.0097, MiniStone's
		/// 0.005 leaves 0.0047, and MiniWood wins because 0.0047 &lt; 0.005.
		/// </summary>
		public static string GetRandomPoi(EBiomeType pBiomeType)
		{
			float rand = Random.value;
			foreach (SPoiInfo poiInfo in biotopPoi)
			{
				if (poiInfo.biome == pBiomeType)
				{
					if (rand < poiInfo.probability) return poiInfo.name;
					rand -= poiInfo.probability;
				}
			}
			// Null means no POI was picked. For Field the chances add up to 0.0303, so about 97%
			// of draws end here, and every draw does for a biome with no entries.
			return null;
		}

		/// <summary>
		/// True only for blocks placed by the POI generator or loaded from disk.
		/// </summary>
		public static bool CanRemoveActualBlock(ESource pSource)
		{
			return pSource == ESource.PoiGenerator || pSource == ESource.DiskLoader;
		}

		private static readonly List<SPoiInfo> biotopPoi = new List<SPoiInfo>()
		{
			new SPoiInfo(EBiomeType.Field, "Small zombie fort", 0.0003f),
			new SPoiInfo(EBiomeType.Field, "MiniStone", 0.005f),
			new SPoiInfo(EBiomeType.Field, "MiniWood", 0.005f),
			new SPoiInfo(EBiomeType.Field, "Lake", 0.02f),
		};
		
		/// <summary>
		/// Four entries, the same as C_RARE_BLOCKS_GROUP_COUNT.
		/// </summary>
		public static readonly List<Tuple<EBlockType, float>> blocksRareGeneratorData = new List<Tuple<EBlockType, float>>()
		{
			new Tuple<EBlockType, float>(EBlockType.Coal, 0.05f),
			new Tuple<EBlockType, float>(EBlockType.Sapphire, 0.02f),
			new Tuple<EBlockType, float>(EBlockType.Smaragd, 0.01f),
			new Tuple<EBlockType, float>(EBlockType.Gold, 0.01f)
		};
	}
}
