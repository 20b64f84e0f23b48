/*
 * Flag bits for block categories, each a power of two so that several can be combined.
 */
using UnityEngine;

namespace CraftingDead
{
    [System.Flags]
    public enum EBlockCategory : byte
    {
        Armor       = 1,
        Block       = 2,
        Food        = 4,
        Weapon      = 8,
        CraftItem   = 16,
        None        = 32
    }
}
