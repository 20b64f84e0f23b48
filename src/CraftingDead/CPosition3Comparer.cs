namespace CraftingDead {
	using System.Collections.Generic;
	/// <summary>
	/// A struct, so default(CPosition3Comparer) is a working comparer.
	/// </summary>
	public struct CPosition3Comparer : IEqualityComparer<CPosition3> {
		public bool Equals(CPosition3 x, CPosition3 y) {
			return (x == y);
		}

		public int GetHashCode(CPosition3 obj) {
			return (obj.GetHashCode());
		}
	}
}
