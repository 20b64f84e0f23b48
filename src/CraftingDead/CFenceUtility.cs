namespace CraftingDead {
	/// <summary>
	/// Works out which fence model a fence cell shows and how it turns, from the fences on its four
	/// sides. The models, unturned, join these sides: OneSide forward (+z), TwoSide forward and
	/// back, TwoSide90 forward and right, ThreeSide all but back, FourSide all; each quarter turn
	/// of the block direction (Right 90, Back 180, Left 270) moves the joins one side clockwise.
	/// </summary>
	public static class CFenceUtility {
		/// <summary>
		/// The four sides in quarter-turn order, with the block direction that turns forward onto
		/// each side.
		/// </summary>
		static readonly CPosition3[] sideOffsets = { CPosition3.forward, CPosition3.right, CPosition3.back, CPosition3.left };
		static readonly EDirection[] sideDirections = { EDirection.Front, EDirection.Right, EDirection.Back, EDirection.Left };

		/// <summary>
		/// Sides joined by each return code (bit i = sideOffsets[i]) in the unturned model: 1 one
		/// side, 2 two straight, 3 three, 4 four, 5 two at 90 degrees.
		/// </summary>
		static readonly int[] codeSides = { 0, 1, 5, 11, 15, 3 };

		/// <summary>
		/// Returns the join code for a fence placed at pPos (0 none, 1 one side, 2 two straight, 3
		/// three, 4 four, 5 two at 90 degrees) and turns pDirection to match; on removal it returns
		/// 0. The cell at pPos itself is not read: placing counts it as a fence and removing as
		/// empty, since the block is set only after this call and is already empty on removal.
		/// Either way the fences around it are refitted, as their joins changed.
		/// </summary>
		public static int ComputeFenceDirection(CWorld pWorld, CPosition3 pPos, ref SDirectionInfo pDirection, bool pIsRemoving) {
			int code = 0;
			if (!pIsRemoving) {
				code = ComputeFenceDirection(GetFenceSides(pWorld, pPos, pPos, true), ref pDirection);
			}
			for (int i = 0; i < sideOffsets.Length; i++) {
				CPosition3 neighbourPos = pPos + sideOffsets[i];
				CBlock neighbour = pWorld.GetBlock(neighbourPos, true);
				if (neighbour == null || neighbour.type != EBlockType.Fence01) {
					continue;
				}
				SDirectionInfo neighbourDirection = neighbour.directions;
				int neighbourCode = ComputeFenceDirection(GetFenceSides(pWorld, neighbourPos, pPos, !pIsRemoving), ref neighbourDirection);
				neighbour.directions = neighbourDirection;
				neighbour.gameObjectComponent = GetFenceModel((CGameObjectFenceData)neighbour.blockData, neighbourCode);
				neighbour.chunk.UpdateNext();
			}
			return (code);
		}

		/// <summary>
		/// Join code for a set of joined sides (bit 0 forward +z, 1 right +x, 2 back -z, 3 left -x),
		/// setting the block direction that turns the model onto them and a Front texture
		/// direction, so the model's turn is the block direction alone. No joins keep pDirection.
		/// </summary>
		static int ComputeFenceDirection(int pSides, ref SDirectionInfo pDirection) {
			for (int code = 1; code < codeSides.Length; code++) {
				for (int turn = 0; turn < 4; turn++) {
					// The unturned sides moved "turn" quarter turns clockwise (forward to right).
					int turnedSides = ((codeSides[code] << turn) | (codeSides[code] >> (4 - turn))) & 15;
					if (turnedSides == pSides) {
						pDirection.blockDirection = sideDirections[turn];
						pDirection.textureDirection = EDirection.Front;
						return (code);
					}
				}
			}
			return (0);
		}

		/// <summary>
		/// Bit mask of the sides of pPos holding a fence; the cell pChangedPos counts as a fence
		/// exactly when pChangedIsFence, whatever the world holds there now.
		/// </summary>
		static int GetFenceSides(CWorld pWorld, CPosition3 pPos, CPosition3 pChangedPos, bool pChangedIsFence) {
			int sides = 0;
			for (int i = 0; i < sideOffsets.Length; i++) {
				CPosition3 sidePos = pPos + sideOffsets[i];
				bool isFence;
				if (sidePos == pChangedPos) {
					isFence = pChangedIsFence;
				} else {
					CBlock block = pWorld.GetBlock(sidePos, true);
					isFence = block != null && block.type == EBlockType.Fence01;
				}
				if (isFence) {
					sides |= 1 << i;
				}
			}
			return (sides);
		}

		/// <summary>
		/// The model for a join code, as CBlock.SetFenceDirection picks it; 0 goes back to NoSide.
		/// </summary>
		static CGameObjectComponent GetFenceModel(CGameObjectFenceData pFenceData, int pCode) {
			switch (pCode) {
				case 1:
					return (pFenceData.OneSide);
				case 2:
					return (pFenceData.TwoSide);
				case 3:
					return (pFenceData.ThreeSide);
				case 4:
					return (pFenceData.FourSide);
				case 5:
					return (pFenceData.TwoSide90);
				default:
					return (pFenceData.NoSide);
			}
		}
	}
}
