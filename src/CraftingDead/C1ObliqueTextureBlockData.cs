/*
 * Describes a wedge-shaped block whose top is a slope running from the upper edge at z = +0.5 down
 * to the lower edge at z = -0.5, textured from a single 16x16 atlas tile. Each FaceData method
 * builds its corners as unit-cube offsets, passes them through CUtility.Rotate with the shared
 * pDirections, and adds pos. It then appends that face's UVs straight after its vertices. The
 * constructor copies per-type settings from SBlockInfo into base fields, and the face calls read
 * containsAlpha from them.
 */
namespace CraftingDead
{
    using UnityEngine;

    public sealed class C1ObliqueTextureBlockData : CBlockDataBase
    {
        /// <summary>
        /// Atlas tile in grid units; it serves every face and also texRect.
        /// </summary>
        private readonly CPosition2 texPos;

        /// <summary>
        /// Atlas tile for the block's sprite; only spriteRect reads it.
        /// </summary>
        private readonly CPosition2 spritePos;

        /// <summary>
        /// SBlockInfo.transparent is stored as hasEmptySpaces; the other settings map to base
        /// fields of the same name.
        /// </summary>
        public C1ObliqueTextureBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
        {
            this.texPos = pTexPos;
            this.spritePos = pSpritePos;

            this.maxHealth = pBlockInfo.maxHealth;
            this.hasBoxCollider = pBlockInfo.hasBoxCollider;
            this.hasMeshCollider = pBlockInfo.hasMeshCollider;
            this.hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            this.hasEmptySpaces = pBlockInfo.transparent;
            this.containsAlpha = pBlockInfo.containsAlpha;
            this.range = pBlockInfo.range;
        }

        protected override Rect texRect
        {
            get
            {
                // Multiplying a tile coordinate by 1/16 gives its UV origin, so tiles 0 to 15 span
                // the atlas: texPos (3, 5) gives origin (0.1875, 0.3125) and size 0.0625.
                Vector2 pos = new Vector2(this.texPos.x * 0.0625f, this.texPos.y * 0.0625f);
                return new Rect(pos, Vector2.one * 0.0625f);
            }
        }

        protected override Rect spriteRect
        {
            get
            {
                Vector2 pos = new Vector2(this.spritePos.x * 0.0625f, this.spritePos.y * 0.0625f);
                return new Rect(pos, Vector2.one * 0.0625f);
            }
        }

        /// <summary>
        /// Ignores pDirection, so every face samples the same tile.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return this.texPos;
        }

        /// <summary>
        /// The four corners go from the top edge at z = +0.5 to the bottom edge at z = -0.5, which
        /// forms the slope. Its UVs use the fixed EDirection.Up, not pDirections.textureDirection
        /// as the side faces do.
        /// </summary>
        public override void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections), 
                pGenerateColliders, this.containsAlpha);

            Vector2 uv00, uv10, uv11, uv01;
            this.FaceUVs(EDirection.Up, out uv00, out uv10, out uv11, out uv01);
            pMeshData.Add4Uvs(uv00, uv10, uv11, uv01, this.containsAlpha);
        }

        /// <summary>
        /// Full bottom square at y = -0.5, with four UVs for its four corners.
        /// </summary>
        public override void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections), 
                pGenerateColliders, this.containsAlpha);

            Vector2 uv00, uv10, uv11, uv01;
            this.FaceUVs(EDirection.Down, out uv00, out uv10, out uv11, out uv01);
            pMeshData.Add4Uvs(uv00, uv10, uv11, uv01, this.containsAlpha);
        }

        /// <summary>
        /// Triangle on the x = +0.5 side: both bottom corners plus the top corner at z = +0.5,
        /// following the slope's profile. It therefore takes three UVs from FaceTriangleUVs rather
        /// than four.
        /// </summary>
        public override void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pGenerateColliders, this.containsAlpha);

            Vector2 uv00, uv10, uv11;
            this.FaceTriangleUVs(pDirections.textureDirection, out uv00, out uv10, out uv11, false, true, false);
            pMeshData.Add3Uvs(uv00, uv10, uv11, this.containsAlpha);
        }

        /// <summary>
        /// Full square at z = +0.5, the tall end of the wedge. The slope reaches the bottom at z =
        /// -0.5, so the opposite end has no height.
        /// </summary>
        public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections), 
                pGenerateColliders, this.containsAlpha);

            Vector2 uv00, uv10, uv11, uv01;
            this.FaceUVs(pDirections.textureDirection, out uv00, out uv10, out uv11, out uv01);
            pMeshData.Add4Uvs(uv00, uv10, uv11, uv01, this.containsAlpha);
        }

        /// <summary>
        /// Mirror of the east triangle on x = -0.5. FaceTriangleUVs gets true, true, true here
        /// against false, true, false on the east side, so the two triangles request their UVs
        /// differently.
        /// </summary>
        public override void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections), 
                pGenerateColliders, this.containsAlpha);

            Vector2 uv00, uv10, uv11;
            this.FaceTriangleUVs(pDirections.textureDirection, out uv00, out uv10, out uv11, true, true, true);
            pMeshData.Add3Uvs(uv00, uv10, uv11, this.containsAlpha);
        }
    }
}
