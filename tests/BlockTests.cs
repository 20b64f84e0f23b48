using System.Collections.Generic;
using CraftingDead;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Rules the block jobs rest on: the faces and atlas UVs a placed block draws, how a turned
	/// stair's geometry follows CBlock's neighbour maths, the fence join codes, and the position
	/// maths of the chunk lookup.
	/// </summary>
	public class BlockTests
	{
		const float C_TILE = 0.0625f;
		const float C_EPSILON = 0.0001f;

		/// <summary>
		/// A placed glass cube with no neighbours goes through CBlock's mesher: six quads, each on
		/// its own side of the cell and facing out, every UV inside glass's atlas tile. A grass cube
		/// shows its top tile on the face the mesher marks Up and its side tile on a side face.
		/// </summary>
		[Fact]
		public void PlacedCubeDrawsSixOutwardQuadsWithUVsInItsTile()
		{
			CBlock block = new CBlock(null, 2, 3, 4);
			block.SetBlock(EBlockType.Glass);
			CMeshData meshData = new CMeshData();

			block.SetBlockData(meshData, new SNeighboursInfo());

			// Glass has alpha, so its faces go to the transparent lists.
			Assert.Equal(24, meshData.verticesTransparent.Count);
			Assert.Equal(36, meshData.trianglesTransparent.Count);
			Assert.Equal(24, meshData.uvTransparent.Count);
			Assert.Equal(24, meshData.colVertices.Count);
			// The mesher's face order: up, down, then the neighbours at z - 1, z + 1, x + 1, x - 1.
			Vector3[] outward = { Vector3.up, Vector3.down, Vector3.back, Vector3.forward, Vector3.right, Vector3.left };
			Vector3 centre = new Vector3(2, 3, 4);
			for (int face = 0; face < 6; face++)
			{
				for (int corner = 0; corner < 4; corner++)
				{
					Vector3 vertex = meshData.verticesTransparent[face * 4 + corner];
					Assert.Equal(0.5f, Vector3.Dot(vertex - centre, outward[face]), 4);
				}
				Vector3 a = meshData.verticesTransparent[face * 4];
				Vector3 normal = Vector3.Cross(meshData.verticesTransparent[face * 4 + 1] - a, meshData.verticesTransparent[face * 4 + 2] - a);
				Assert.True(Vector3.Dot(normal, outward[face]) > 0f, "face " + face + " faces inward");
			}
			// Glass is id 50: column 50 % 16 = 2, row 50 / 16 = 3.
			foreach (Vector2 uv in meshData.uvTransparent)
			{
				AssertInTile(uv, 2, 3);
			}

			CBlockDataBase grass = CConfigBlocks.GetBlockData(EBlockType.Grass);
			Assert.Equal(EBlockType.Grass, grass.type);
			CMeshData grassMesh = new CMeshData();
			SDirectionInfo directions = SDirectionInfo.defaultDirection;
			directions.textureDirection = EDirection.Up;
			grass.FaceDataUp(Vector3.zero, grassMesh, ref directions, true);
			directions.textureDirection = EDirection.Front;
			grass.FaceDataNorth(Vector3.zero, grassMesh, ref directions, true);
			Assert.Equal(8, grassMesh.vertices.Count);
			// The top uses the first free tile, 131: (3, 8); the side uses grass's own tile, 9: (9, 0).
			for (int i = 0; i < 4; i++)
			{
				AssertInTile(grassMesh.uv[i], 3, 8);
				AssertInTile(grassMesh.uv[4 + i], 9, 0);
			}
		}

		/// <summary>
		/// A stair placed facing Right (the player looked along +x): its low front face lies on the
		/// side where CBlock looks for the front neighbour, Euler(0, 90, 0) * (0, 0, -1) = -x, its
		/// ramp collider climbs toward +x, and both its sides show the same part of the tile.
		/// </summary>
		[Fact]
		public void StairFacingRightTurnsLikeCBlockNeighbourMaths()
		{
			CBlock block = new CBlock(null, 0, 0, 0);
			block.SetBlock(EBlockType.StairStone);
			block.directions = new SDirectionInfo(EDirection.Right, EDirection.Right, ERotation.R0, ERotation.R0);
			CMeshData meshData = new CMeshData();

			block.SetBlockData(meshData, new SNeighboursInfo());

			Vector3 frontNeighbour = Quaternion.Euler(new Vector3(0, 90F, 0)) * new Vector3(0, 0, -1);
			Assert.Equal(new CPosition3(-1, 0, 0), (CPosition3)frontNeighbour);
			// Vertices: up 3 quads (0-11), down (12-15), front (16-19).
			for (int i = 16; i < 20; i++)
			{
				Vector3 vertex = meshData.vertices[i];
				Assert.Equal(0.5f, Vector3.Dot(vertex, frontNeighbour), 4);
				Assert.True(vertex.y <= C_EPSILON, "the front face is only the lower step");
			}
			// The first collider quad is the ramp: height rises one for one with x.
			for (int i = 0; i < 4; i++)
			{
				Vector3 vertex = meshData.colVertices[i];
				Assert.Equal(vertex.x, vertex.y, 4);
			}
			// The upper tread sits on the +x half.
			for (int i = 0; i < 4; i++)
			{
				Assert.Equal(0.5f, meshData.vertices[i].y, 4);
				Assert.True(meshData.vertices[i].x >= -C_EPSILON, "upper tread on the far side");
			}
			// The full-height halves of the sides, east (24-27) and west (32-35), take the same half
			// of the tile.
			for (int i = 0; i < 4; i++)
			{
				Assert.Contains(meshData.uv[32 + i], meshData.uv.GetRange(24, 4));
			}
		}

		/// <summary>
		/// World cell to chunk origin, chunk index (the currentChunks key) and local cell as CWorld
		/// computes them, negative coordinates included; a hit point rounds to the cell it is in.
		/// </summary>
		[Fact]
		public void WorldPositionToChunkIndexAndLocalCell()
		{
			CPosition3 world = new CPosition3(-1, 5, -11);

			CPosition3 chunkOrigin = CWorld.GetClosestChunkPosition(world);
			CPosition3 chunkIndex = chunkOrigin / 10;
			CPosition3 local = world - chunkOrigin;

			Assert.Equal(new CPosition3(-10, 0, -20), chunkOrigin);
			Assert.Equal(new CPosition3(-1, 0, -2), chunkIndex);
			Assert.Equal(new CPosition3(9, 5, 9), local);
			Assert.Equal(chunkOrigin, CWorld.GetClosestChunkPosition(new Vector3(-0.6f, 9.4f, -19.6f)));

			Dictionary<CPosition3, string> chunks = new Dictionary<CPosition3, string>(default(CPosition3Comparer));
			chunks.Add(chunkIndex, "chunk");
			Assert.True(chunks.ContainsKey(CWorld.GetClosestChunkPosition(new CPosition3(-10, 9, -20)) / 10));
			Assert.False(chunks.ContainsKey(CWorld.GetClosestChunkPosition(new CPosition3(0, 9, -20)) / 10));

			Assert.Equal(new CPosition3(-1, 4, -10), (CPosition3)new Vector3(-0.6f, 4.4f, -10.49f));
			Assert.Equal(new CPosition2(-1, -11), world.ToPosition2());
		}

		/// <summary>
		/// The chunk recycler skips index 0 as the player's own column and loads the rest nearest
		/// first: the centre, then each square ring outward.
		/// </summary>
		[Fact]
		public void NearPositionsStartAtTheCentreAndGrowRingByRing()
		{
			CPosition2 centre = new CPosition2(3, -2);

			CPosition2[] positions = CUtility.GetNearPositionsToRange(centre, 2);

			Assert.Equal(25, positions.Length);
			Assert.Equal(centre, positions[0]);
			Assert.Equal(25, new HashSet<CPosition2>(positions, default(CPosition2Comparer)).Count);
			int lastRing = 0;
			foreach (CPosition2 position in positions)
			{
				int ring = Mathf.Max(Mathf.Abs(position.x - centre.x), Mathf.Abs(position.y - centre.y));
				Assert.True(ring >= lastRing && ring <= 2);
				lastRing = ring;
			}
			Assert.Equal(positions, centre.GetNearPositionsToRange(2));
		}

		static void AssertInTile(Vector2 pUV, int pColumn, int pRow)
		{
			Assert.InRange(pUV.x, pColumn * C_TILE - C_EPSILON, (pColumn + 1) * C_TILE + C_EPSILON);
			Assert.InRange(pUV.y, pRow * C_TILE - C_EPSILON, (pRow + 1) * C_TILE + C_EPSILON);
		}
	}
}
