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
			pMeshData.AddVerticesAndTriangles(
				pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
				pos + CUtility.Rotate(0.5f, 0.5f, -0.5f, ref pDirections),
				pos + CUtility.Rotate(-0.5f, 0.5f, -0.5f, ref pDirections),
				pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
				pGenerateColliders,
				containsAlpha,
				true);

			Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
			FaceUVs(pDirections.textureDirection, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
			pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
		}

		public override void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
		{
			pMeshData.AddVerticesAndTriangles(
				pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
				pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
				pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
				pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
				pGenerateColliders,
				containsAlpha,
				true);

			Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
			FaceUVs(pDirections.textureDirection, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
			pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
		}

		/// <summary>
		/// The -z face, drawn when the cell at offset (0, 0, -1) is open.
		/// </summary>
		public override void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
		{
			pMeshData.AddVerticesAndTriangles(
				pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
				pos + CUtility.Rotate(-0.5f, 0.5f, -0.5f, ref pDirections),
				pos + CUtility.Rotate(0.5f, 0.5f, -0.5f, ref pDirections),
				pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
				pGenerateColliders,
				containsAlpha,
				true);

			Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
			FaceUVs(pDirections.textureDirection, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
			pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
		}

		/// <summary>
		/// The +z face, drawn when the cell at offset (0, 0, 1) is open.
		/// </summary>
		public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
		{
			pMeshData.AddVerticesAndTriangles(
				pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
				pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
				pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
				pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
				pGenerateColliders,
				containsAlpha,
				true);

			Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
			FaceUVs(pDirections.textureDirection, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
			pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
		}

		public override void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
		{
			pMeshData.AddVerticesAndTriangles(
				pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
				pos + CUtility.Rotate(0.5f, 0.5f, -0.5f, ref pDirections),
				pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
				pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
				pGenerateColliders,
				containsAlpha,
				true);

			Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
			FaceUVs(pDirections.textureDirection, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
			pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
		}

		public override void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
		{
			pMeshData.AddVerticesAndTriangles(
				pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
				pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
				pos + CUtility.Rotate(-0.5f, 0.5f, -0.5f, ref pDirections),
				pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
				pGenerateColliders,
				containsAlpha,
				true);

			Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
			FaceUVs(pDirections.textureDirection, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
			pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
		}
	}
}
