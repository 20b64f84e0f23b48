namespace CraftingDead {
	using System.Collections.Generic;
	/// <summary>
	/// A struct, so default(CPosition2Comparer) is a working comparer.
	/// </summary>
	public struct CPosition2Comparer : IEqualityComparer<CPosition2> {
		public bool Equals(CPosition2 x, CPosition2 y) {
			return (x.x == y.x && x.y == y.y);
		}

		public int GetHashCode(CPosition2 obj) {
			return (obj.GetHashCode());
		}
	}
}
