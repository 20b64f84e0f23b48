namespace CraftingDead {
	using System;
	using UnityEngine;
	/// <summary>
	/// Integer position of a block cell, local or world, or of a chunk (origin in world units, or
	/// index = origin / 10). A value type, so a copy can be changed without touching the original;
	/// the field names x, y and z are part of the save format.
	/// </summary>
	[Serializable]
	public struct CPosition3 {
		public static readonly CPosition3 zero = new CPosition3(0, 0, 0);
		public static readonly CPosition3 up = new CPosition3(0, 1, 0);
		public static readonly CPosition3 down = new CPosition3(0, -1, 0);
		public static readonly CPosition3 left = new CPosition3(-1, 0, 0);
		public static readonly CPosition3 right = new CPosition3(1, 0, 0);
		public static readonly CPosition3 forward = new CPosition3(0, 0, 1);
		public static readonly CPosition3 back = new CPosition3(0, 0, -1);

		public int x;
		public int y;
		public int z;

		public CPosition3(int x, int y, int z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static CPosition3 operator +(CPosition3 pA, CPosition3 pB) {
			return (new CPosition3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z));
		}

		public static CPosition3 operator -(CPosition3 pA, CPosition3 pB) {
			return (new CPosition3(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z));
		}

		/// <summary>
		/// Integer division per axis, truncating toward zero; used on chunk origins, which are
		/// multiples of 10, to get the chunk index.
		/// </summary>
		public static CPosition3 operator /(CPosition3 pA, int pDivisor) {
			return (new CPosition3(pA.x / pDivisor, pA.y / pDivisor, pA.z / pDivisor));
		}

		public static bool operator ==(CPosition3 pA, CPosition3 pB) {
			return (pA.x == pB.x && pA.y == pB.y && pA.z == pB.z);
		}

		public static bool operator !=(CPosition3 pA, CPosition3 pB) {
			return !(pA == pB);
		}

		/// <summary>
		/// Rounds each axis to the nearest integer, so a point inside a block (blocks are centred
		/// on integer coordinates) gives that block's cell, and a rotated unit vector of 0.99999
		/// gives 1.
		/// </summary>
		public static explicit operator CPosition3(Vector3 pVector) {
			return (new CPosition3(Mathf.RoundToInt(pVector.x), Mathf.RoundToInt(pVector.y), Mathf.RoundToInt(pVector.z)));
		}

		public Vector3 ToVector3() {
			return (new Vector3(this.x, this.y, this.z));
		}

		/// <summary>
		/// The column (x, z); the result's y holds z.
		/// </summary>
		public CPosition2 ToPosition2() {
			return (new CPosition2(this.x, this.z));
		}

		/// <summary>
		/// Turns a multi-block child offset the way the parent's model turns: first by the texture
		/// direction's yaw, then by the block direction and tilt, as CBlock.ImportDataFromModel
		/// does with the model's vertices.
		/// </summary>
		public CPosition3 Rotate2(SDirectionInfo pDirection) {
			Vector3 rotated = CUtility.RotateVector(this.ToVector3(), new Vector3(0F, CUtility.ConvertDirectionIntoFloat(pDirection.textureDirection), 0F));
			return ((CPosition3)CUtility.Rotate(rotated, pDirection));
		}

		/// <summary>
		/// Returns a moved copy; this position is left as it is.
		/// </summary>
		public CPosition3 Append(int pX, int pY, int pZ) {
			return (new CPosition3(this.x + pX, this.y + pY, this.z + pZ));
		}

		public override bool Equals(object pObject) {
			return (pObject is CPosition3 && this == (CPosition3)pObject);
		}

		public override int GetHashCode() {
			return ((this.x * 73856093) ^ (this.y * 19349663) ^ (this.z * 83492791));
		}

		public override string ToString() {
			return ("(" + this.x + ", " + this.y + ", " + this.z + ")");
		}
	}
}
