/*
 * Equality comparer that compares the enum by value and hashes it as its int value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead {
    public struct ECraftingComboComparer : IEqualityComparer<ECraftingCombo> {
        public bool Equals(ECraftingCombo x, ECraftingCombo y) {
            return x == y;
        }

        public int GetHashCode(ECraftingCombo obj) {
            return (int)obj;
        }
    }
}
