namespace CraftingDead {
	using SolvoTix;
	using UnityEngine;
	/// <summary>
	/// Grows trees while terrain is generated: a trunk of one random log type under a crown of the
	/// matching leaves, all placed through the world with the tree source, so cells that already
	/// hold a block keep it and a crown reaching into a saved neighbour chunk does not hide what
	/// was saved there.
	/// </summary>
	public class CTreeGenerator {
		/// <summary>
		/// Log types and, at the same index, the leaves that go with them.
		/// </summary>
		static readonly EBlockType[] logTypes = { EBlockType.Oak, EBlockType.BigOak, EBlockType.Birch, EBlockType.TreeJungle, EBlockType.Spruce };
		static readonly EBlockType[] leafTypes = { EBlockType.Leafs1, EBlockType.Leafs1, EBlockType.Leafs2, EBlockType.Leafs3, EBlockType.Leafs3 };

		readonly CWorld world;

		public CTreeGenerator(CWorld pWorld) {
			this.world = pWorld;
		}

		/// <summary>
		/// x, y, z is the first cell above the ground. The tree is small, medium or large with
		/// CConfigTerrain's small and medium probabilities, large otherwise. Nothing is placed while
		/// the debug switch noGenerateTrees is set.
		/// </summary>
		public void GenerateRandomTree(int x, int y, int z) {
			if (CScriptableSingleton<CConfigDebug>.Instance.noGenerateTrees) {
				return;
			}
			int kind = Random.Range(0, logTypes.Length);
			int trunkHeight;
			int crownRadius;
			float size = Random.value;
			if (size < CConfigTerrain.C_TREE_SMALL_PROBABILITY) {
				trunkHeight = 4;
				crownRadius = 2;
			} else if (size < CConfigTerrain.C_TREE_SMALL_PROBABILITY + CConfigTerrain.C_TREE_MEDIUM_PROBABILITY) {
				trunkHeight = 6;
				crownRadius = 2;
			} else {
				trunkHeight = 8;
				crownRadius = 3;
			}

			for (int i = 0; i < trunkHeight; i++) {
				this.world.CreateBlock(logTypes[kind], x, y + i, z, SDirectionInfo.defaultDirection, ESource.TreeGenerator);
			}

			// The crown starts crownRadius cells below the top of the trunk and ends one cell above
			// it with a layer one narrower; trunk cells are already taken, so the leaves go around
			// them.
			int top = y + trunkHeight;
			for (int leafY = top - crownRadius; leafY <= top; leafY++) {
				int radius = leafY == top ? crownRadius - 1 : crownRadius;
				for (int dx = -radius; dx <= radius; dx++) {
					for (int dz = -radius; dz <= radius; dz++) {
						// Corners are left out for a rounder crown.
						if (Mathf.Abs(dx) == radius && Mathf.Abs(dz) == radius) {
							continue;
						}
						this.world.CreateBlock(leafTypes[kind], x + dx, leafY, z + dz, SDirectionInfo.defaultDirection, ESource.TreeGenerator);
					}
				}
			}
		}
	}
}
