namespace CraftingDead {
	/// <summary>
	/// Orientation of a placed block: the block direction turns its geometry (yaw Front 0, Right
	/// 90, Back 180, Left 270) and the X/Z tilts are degrees; the mesher sets textureDirection per
	/// face before each FaceData call, and model blocks turn by it as well.
	/// </summary>
	public struct SDirectionInfo {
		/// <summary>
		/// Unturned and untilted: Front, Front, R0, R0.
		/// </summary>
		public static readonly SDirectionInfo defaultDirection = new SDirectionInfo(EDirection.Front, EDirection.Front, ERotation.R0, ERotation.R0);

		public EDirection blockDirection;
		public EDirection textureDirection;
		public ERotation blockRotationX;
		public ERotation blockRotationZ;

		public SDirectionInfo(EDirection pBlockDirection, EDirection pTextureDirection, ERotation pBlockRotationX, ERotation pBlockRotationZ) {
			this.blockDirection = pBlockDirection;
			this.textureDirection = pTextureDirection;
			this.blockRotationX = pBlockRotationX;
			this.blockRotationZ = pBlockRotationZ;
		}

		/// <summary>
		/// Block and texture take the same direction.
		/// </summary>
		public SDirectionInfo(EDirection pDirection, ERotation pBlockRotationX, ERotation pBlockRotationZ)
			: this(pDirection, pDirection, pBlockRotationX, pBlockRotationZ) {
		}
	}
}
