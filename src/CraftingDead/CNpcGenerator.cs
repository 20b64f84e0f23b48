using System;
using System.Collections;
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// An equality comparer for EBlockType keys, used by the config dictionaries.
    /// </summary>
    public struct EBlockTypeComparer : IEqualityComparer<EBlockType>
    {
        public bool Equals(EBlockType x, EBlockType y)
        {
            return x == y;
        }
        public int GetHashCode(EBlockType obj)
        {
            // The hash is the value cast to byte, so types that differ only above the low 8 bits
            // share a hash; Equals still tells them apart.
            return (byte) obj;
        }
    }

    [Serializable]
    public struct SNpcGeneratorData
    {
        [Tooltip("Od ktoreho dna sa zacne objavovat")]
        [SerializeField]
        public int minDaysCount;
        [Tooltip("Pravdepodobnost generovania cez den")]
        [SerializeField]
        private float dayProbability;
        [Tooltip("Pravdepodobnost generovania cez noc")]
        [SerializeField]
        private float nightProbability;

        [Tooltip("Zvysenie pravdepodobnosti pri kazdom novom dni")]
        [SerializeField]
        private float probabilityIncreasePerDay;

        /// <summary>
        /// Uses one chance for both day and night. pIsEnemy defaults to false here, unlike in the
        /// four-parameter overload.
        /// </summary>
        public SNpcGeneratorData(int pMinDaysCount, float pProbability, bool pIsEnemy = false)
            : this(pMinDaysCount, pProbability, pProbability, pIsEnemy)
        {
        }

        public SNpcGeneratorData(int pMinDaysCount, float pDayProbability, float pNightProbability, bool pIsEnemy = true)
        {
            minDaysCount = pMinDaysCount;
            dayProbability = pDayProbability;
            nightProbability = pNightProbability;
            // Only enemy data gets a daily increase; friendly data keeps a flat chance.
            probabilityIncreasePerDay = pIsEnemy ? CConfigGame.NPC.additionalEnemyProbabilityEachDay : 0;
        }

        /// <summary>
        /// Picks the day or night base chance. For enemies it then adds the daily increase and the
        /// cycling table entry: a Zombie by day on day 3 gets 0.3 + 0.01 × 3 + 0.1 = 0.43.
        /// </summary>
        public float GetProbability(bool isDay, int dayCount)
        {
            float probability = isDay ? dayProbability : nightProbability;
            if (probabilityIncreasePerDay > 0)
            {
                // For enemies dayCount must be at least 1. C# % keeps the sign, so dayCount 0
                // gives index −1.
                probability += probabilityIncreasePerDay * dayCount
                    + CConfigGame.NPC.additionalEnemyProbabilityPerDay[(dayCount - 1) % CConfigGame.NPC.additionalEnemyProbabilityPerDay.Length];
            }

            return probability;
        }
    }
}
