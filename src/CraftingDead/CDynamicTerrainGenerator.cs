/*
 * Computes a repeatable surface height for each world column from a simplex noise term plus a
 * diagonal sine wave, scaled into the configured height range.
 */
using System;

namespace CraftingDead
{
    public class CDynamicTerrainGenerator
    {
        /// <summary>
        /// Forwards to the static SimplexNoise, so setting it on one instance affects every
        /// generator.
        /// </summary>
        public int Seed
        {
            get
            {
                return SimplexNoise.Seed;
            }
            set
            {
                SimplexNoise.Seed = value;
            }
        }

        const float SIMPLEX_SCALE = 0.0025f;
        const float SIN_SCALE = 0.008f;

        private readonly int minHeight;
        private readonly int heightDifference;

        public CDynamicTerrainGenerator(int pMinHeight, int pMaxHeight, int pSeed = 0)
        {
            minHeight = pMinHeight;
            heightDifference = pMaxHeight - pMinHeight;
            Seed = pSeed;
        }

        public int GetRandomHeight(int pX, int pZ)
        {
            // The + 2 and the division by 4 map a combined sum in [-2, 2] to [0, 1]; a sum of 0
            // gives minHeight + heightDifference / 2.
            float noise = SimplexNoise.Generate(Math.Abs(pX * SIMPLEX_SCALE), Math.Abs(pZ * SIMPLEX_SCALE)) +
                (float)Math.Sin((pX + pZ) * SIN_SCALE) + 2;

            return (int)((noise / 4) * heightDifference + minHeight);
        }
    }
}
