/*
 * Wraps a 64-bit unsigned integer as a set of flags numbered 0 to 63. It offers range-checked
 * reads and writes, a search for the highest set flag, and implicit conversions to and from
 * integers.
 */
using System;
using UnityEngine;

namespace CraftingDead {
    public struct CBitField64 {
        private ulong value;

        /// <summary>
        /// Return the highest index of set bit. -1 if no bits are set.
        /// </summary>
        public int GetHighestIndex() {
            // Zero has no set bits, so the scan is skipped.
            if(value == 0)
                return -1;
            for(int i = 63; i >= 0; --i) {
                if(GetBitInternal(i))
                    return i;
            }
            return -1;
        }

        public bool GetBit(int pIndex) {
            if(pIndex < 0 || pIndex > 63)
                throw new ArgumentOutOfRangeException("pIndex");
            return GetBitInternal(pIndex);
        }

        private bool GetBitInternal(int pIndex) {
            // Index 5 tests the mask 1ul << 5, which is 32.
            return (value & (1ul << pIndex)) != 0;
        }

        /// <summary>
        /// Nastaveni, zda je dany bod oznacen
        /// </summary>
        public CBitField64 SetBit(int pIndex, bool pValue) {
            if(pIndex < 0 || pIndex > 63)
                throw new ArgumentOutOfRangeException("pIndex");
            if(pValue) {
                value |= (1ul << pIndex);
            } else {
                value &= ~(1ul << pIndex);
            }
            // Returns a copy of the updated value, so calls can be chained.
            return this;
        }

        public static implicit operator CBitField64(int num) {
            // A negative int is sign-extended, so -1 becomes a field with all 64 bits set.
            return (CBitField64)(ulong)num;
        }

        public static implicit operator CBitField64(ulong num) {
            return new CBitField64() { value = num };
        }

        public static implicit operator ulong(CBitField64 num) {
            return num.value;
        }

        public override string ToString() {
            // The binary form goes through long, so a value with bit 63 set prints as 64
            // two's-complement digits. The part in brackets shows the unsigned decimal value.
            return Convert.ToString((long)value, 2) + " ("+value+")";
        }
    }
}
