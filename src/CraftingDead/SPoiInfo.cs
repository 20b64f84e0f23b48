/*
 * One POI entry: its biome, its name, and the chance GetRandomPoi gives it within that biome.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	public struct SPoiInfo
	{
		public EBiomeType biome;
		public string name;
		public float probability;

		public SPoiInfo(EBiomeType pBiomeType, string pName, float pProbability)
		{
			biome = pBiomeType;
			name = pName;
			probability = pProbability;
		}
	}
}
