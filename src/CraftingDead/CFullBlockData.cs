namespace CraftingDead
{
	using UnityEngine;

	/// <summary>
	/// Full cube shared by the one- to six-tile block classes: one quad per face, turned with the
	/// block like the other block shapes, each mapped to the tile TexturePosition gives for the
	/// texture direction the mesher sets. The sides follow the mesher's neighbour offsets: North
	/// is the -z face (Front), South the +z face (Back), East +x (Right) and West -x (Left).
	/// </summary>
	public abstract class CFullBlockData : CBlockDataBase
	{
		public override void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
		{
			AddFace(pos, pMeshData, ref pDirections, pGenerateColliders,
				new Vector3(0.5f, 0.5f, 0.5f),
				new Vector3(0.5f, 0.5f, -0.5f),
				new Vector3(-0.5f, 0.5f, -0.5f),
				new Vector3(-0.5f, 0.5f, 0.5f));
		}

		public override void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
		{
			AddFace(pos, pMeshData, ref pDirections, pGenerateColliders,
				new Vector3(-0.5f, -0.5f, -0.5f),
				new Vector3(0.5f, -0.5f, -0.5f),
				new Vector3(0.5f, -0.5f, 0.5f),
				new Vector3(-0.5f, -0.5f, 0.5f));
		}

		/// <summary>
		/// The -z face, drawn when the cell at offset (0, 0, -1) is open.
		/// </summary>
		public override void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
		{
			AddFace(pos, pMeshData, ref pDirections, pGenerateColliders,
				new Vector3(-0.5f, -0.5f, -0.5f),
				new Vector3(-0.5f, 0.5f, -0.5f),
				new Vector3(0.5f, 0.5f, -0.5f),
				new Vector3(0.5f, -0.5f, -0.5f));
		}

		/// <summary>
		/// The +z face, drawn when the cell at offset (0, 0, 1) is open.
		/// </summary>
		public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
		{
			AddFace(pos, pMeshData, ref pDirections, pGenerateColliders,
				new Vector3(0.5f, -0.5f, 0.5f),
				new Vector3(0.5f, 0.5f, 0.5f),
				new Vector3(-0.5f, 0.5f, 0.5f),
				new Vector3(-0.5f, -0.5f, 0.5f));
		}

		public override void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
		{
			AddFace(pos, pMeshData, ref pDirections, pGenerateColliders,
				new Vector3(0.5f, -0.5f, -0.5f),
				new Vector3(0.5f, 0.5f, -0.5f),
				new Vector3(0.5f, 0.5f, 0.5f),
				new Vector3(0.5f, -0.5f, 0.5f));
		}

		public override void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
		{
			AddFace(pos, pMeshData, ref pDirections, pGenerateColliders,
				new Vector3(-0.5f, -0.5f, 0.5f),
				new Vector3(-0.5f, 0.5f, 0.5f),
				new Vector3(-0.5f, 0.5f, -0.5f),
				new Vector3(-0.5f, -0.5f, -0.5f));
		}

		/// <summary>
		/// One quad from four cube-local corners, turned with the block, mapped to the tile of the
		/// texture direction the mesher set.
		/// </summary>
		private void AddFace(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders, Vector3 a, Vector3 b, Vector3 c, Vector3 d)
		{
			pMeshData.AddVerticesAndTriangles(
				pos + CUtility.Rotate(a.x, a.y, a.z, ref pDirections),
				pos + CUtility.Rotate(b.x, b.y, b.z, ref pDirections),
				pos + CUtility.Rotate(c.x, c.y, c.z, ref pDirections),
				pos + CUtility.Rotate(d.x, d.y, d.z, ref pDirections),
				pGenerateColliders,
				containsAlpha,
				true);

			Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
			FaceUVs(pDirections.textureDirection, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
			pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
		}
	}
}
