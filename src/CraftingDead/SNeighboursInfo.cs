namespace CraftingDead {
	/// <summary>
	/// The six chunks around a chunk, for face culling across chunk borders; a side is null when
	/// that chunk is not loaded.
	/// </summary>
	public struct SNeighboursInfo {
		public CChunk up;
		public CChunk down;
		public CChunk left;
		public CChunk right;
		public CChunk forward;
		public CChunk back;
	}
}
