/*
 * Describes a block with no texture tile of its own. Both rects return one fixed Rect,
 * TexturePosition always gives CPosition2.zero, and the constructor sets only hasEmptySpaces,
 * leaving the other base settings at their defaults.
 */
namespace CraftingDead
{
    using UnityEngine;

    public sealed class CEmptyBlockData : CBlockDataBase
    {
        private static readonly Rect EmptyRect = new Rect(0f, 0f, 0.1f, 0.1f);

        public CEmptyBlockData()
        {
            this.hasEmptySpaces = true;
        }

        protected override Rect texRect
        {
            get
            {
                return EmptyRect;
            }
        }

        protected override Rect spriteRect
        {
            get
            {
                return EmptyRect;
            }
        }

        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return CPosition2.zero;
        }
    }
}
