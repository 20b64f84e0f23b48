/*
 * Equality comparer for EDirection that compares by value and hashes the value cast to byte.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
    public struct EDirectionComparer : IEqualityComparer<EDirection>
    {
        public bool Equals(EDirection x, EDirection y)
        {            
            return x == y;
        }

        public int GetHashCode(EDirection obj)
        {
            return (byte) obj;
        }
    }
}
