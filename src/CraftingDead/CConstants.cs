namespace CraftingDead {
	public static class CConstants {
		/// <summary>
		/// Chunk edge length in blocks, the same value as CChunk.CHUNK_SIZE.
		/// </summary>
		public const int cChunkSize = 10;
	}
}
