namespace CraftingDead {
	/// <summary>
	/// Links one cell of a multi-cell object (door, bed) into its chain: the parent is null for the
	/// root itself, the next block is null for the last part.
	/// </summary>
	public class CMultipleBlocksData {
		public readonly CBlock parentBlock;
		public readonly CBlock nextBlock;

		public CMultipleBlocksData(CBlock pParentBlock, CBlock pNextBlock) {
			this.parentBlock = pParentBlock;
			this.nextBlock = pNextBlock;
		}

		public override string ToString() {
			return ("CMultipleBlocksData, parent: " + this.parentBlock + ", next: " + this.nextBlock);
		}
	}
}
