namespace CraftingDead {
	using System;
	/// <summary>
	/// Integer pair: a tile of the 16x16 block atlas, or a chunk column, where y holds the world
	/// z. A value type; the field names x and y are part of the save format.
	/// </summary>
	[Serializable]
	public struct CPosition2 {
		public static readonly CPosition2 zero = new CPosition2(0, 0);

		public int x;
		public int y;

		public CPosition2(int x, int y) {
			this.x = x;
			this.y = y;
		}

		public static CPosition2 operator *(CPosition2 pA, int pFactor) {
			return (new CPosition2(pA.x * pFactor, pA.y * pFactor));
		}

		/// <summary>
		/// This position first, then the square rings around it out to pRange.
		/// </summary>
		public CPosition2[] GetNearPositionsToRange(int pRange) {
			return (CUtility.GetNearPositionsToRange(this, pRange));
		}

		public override bool Equals(object pObject) {
			return (pObject is CPosition2 && ((CPosition2)pObject).x == this.x && ((CPosition2)pObject).y == this.y);
		}

		public override int GetHashCode() {
			return ((this.x * 73856093) ^ (this.y * 19349663));
		}

		public override string ToString() {
			return ("(" + this.x + ", " + this.y + ")");
		}
	}
}
