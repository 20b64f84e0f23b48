/*
 * Describes a two-step stair block made from one 16x16 atlas tile. The high step fills z from 0 to
 * +0.5 up to y = +0.5, and the low step fills z from -0.5 to 0 up to y = 0. The visible FaceData
 * methods build that stepped outline from full, half and quarter quads. Each quad's corners are
 * rotated by CUtility.Rotate with pDirections and offset by pos, and its UVs are appended straight
 * after its vertices. The Collider methods instead trace a single ramp, with a sloped top and
 * triangular sides, and add no UVs.
 */
namespace CraftingDead
{
    using UnityEngine;

    public sealed class C1StairTextureBlockData : CBlockDataBase
    {
        /// <summary>
        /// Atlas tile in grid units; it is used for every face and for texRect.
        /// </summary>
        private readonly CPosition2 texPos;

        /// <summary>
        /// Atlas tile for the sprite; only spriteRect reads it.
        /// </summary>
        private readonly CPosition2 spritePos;

        /// <summary>
        /// SBlockInfo.transparent becomes hasEmptySpaces; the other settings copy across by name.
        /// </summary>
        public C1StairTextureBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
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
                // Tile coordinate times 1/16 gives the UV origin. For example, texPos (2, 0) gives
                // (0.125, 0) with size 0.0625.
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
        /// Same tile for every direction, whatever pDirection is.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return this.texPos;
        }

        /// <summary>
        /// The top is made of three quads, in order: the upper tread, the riser between the treads,
        /// and the lower tread. Each quad gets its own four UVs before the next one is added.
        /// </summary>
        public override void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            // Upper tread at y = +0.5 from z = +0.5 to z = 0. The -0f coordinates compare equal to
            // 0f, so this edge meets the riser.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, -0f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, -0f, ref pDirections), 
                pGenerateColliders, this.containsAlpha);

            Vector2 uv00, uv10, uv11, uv01;
            // A tread covers half the depth, so it takes the half-horizontal UV variant without
            // the extra flag.
            this.FaceHalfHorizontalUVs(pDirections.textureDirection, out uv00, out uv10, out uv11, out uv01);
            pMeshData.Add4Uvs(uv00, uv10, uv11, uv01, this.containsAlpha);

            // Riser at z = 0, dropping from y = +0.5 to y = 0. Unlike the treads, it requests the
            // half UVs with the extra true flag.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, 0f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, 0f, ref pDirections),
                pGenerateColliders, this.containsAlpha);

            this.FaceHalfHorizontalUVs(pDirections.textureDirection, out uv00, out uv10, out uv11, out uv01, true);
            pMeshData.Add4Uvs(uv00, uv10, uv11, uv01, this.containsAlpha);

            // Lower tread at y = 0 from z = 0 to z = -0.5. It reuses the uv locals with the same
            // call as the upper tread.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, -0.5f, ref pDirections),
                pGenerateColliders, this.containsAlpha);

            this.FaceHalfHorizontalUVs(pDirections.textureDirection, out uv00, out uv10, out uv11, out uv01);
            pMeshData.Add4Uvs(uv00, uv10, uv11, uv01, this.containsAlpha);
        }

        /// <summary>
        /// Full bottom square at y = -0.5, textured with the fixed EDirection.Up-style choice of
        /// EDirection.Down rather than textureDirection.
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
        /// Front of the low step on z = -0.5, spanning only y = -0.5 to 0, so it uses half-vertical
        /// UVs.
        /// </summary>
        public override void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pGenerateColliders, this.containsAlpha);

            Vector2 uv00, uv10, uv11, uv01;
            this.FaceHalfVerticalUVs(pDirections.textureDirection, out uv00, out uv10, out uv11, out uv01, true);
            pMeshData.Add4Uvs(uv00, uv10, uv11, uv01, this.containsAlpha);
        }

        /// <summary>
        /// The side at x = +0.5 is made of two quads that together form an L. The first is a
        /// full-height strip over z from 0 to +0.5; the second is a quarter square under the low
        /// step.
        /// </summary>
        public override void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            // Full-height half strip beside the high step, from y = -0.5 to +0.5 over z 0 to +0.5.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections), 
                pGenerateColliders, this.containsAlpha);

            Vector2 uv00, uv10, uv11, uv01;
            this.FaceHalfHorizontalUVs(pDirections.textureDirection, out uv00, out uv10, out uv11, out uv01, true);
            pMeshData.Add4Uvs(uv00, uv10, uv11, uv01, this.containsAlpha);

            // Quarter square from z = -0.5 to 0 and y = -0.5 to 0, with UVs from FaceQuarterUVs.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0f, ref pDirections), 
                pGenerateColliders, this.containsAlpha);

            this.FaceQuarterUVs(pDirections.textureDirection, out uv00, out uv10, out uv11, out uv01, false, true);
            pMeshData.Add4Uvs(uv00, uv10, uv11, uv01, this.containsAlpha);
        }

        /// <summary>
        /// Full square at z = +0.5, the back of the high step, which spans the whole block height.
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
        /// Mirror of the east side on x = -0.5: a full-height half strip and then a quarter square,
        /// using the same UV calls and flags as east.
        /// </summary>
        public override void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            // Full-height half strip from z = 0 to +0.5.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pGenerateColliders, this.containsAlpha);

            Vector2 uv00, uv10, uv11, uv01;
            this.FaceHalfHorizontalUVs(pDirections.textureDirection, out uv00, out uv10, out uv11, out uv01, true);
            pMeshData.Add4Uvs(uv00, uv10, uv11, uv01, this.containsAlpha);

            // Quarter square beneath the low step, from z = -0.5 to 0 and y = -0.5 to 0.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, 0f, ref pDirections), 
                pGenerateColliders, this.containsAlpha);

            this.FaceQuarterUVs(pDirections.textureDirection, out uv00, out uv10, out uv11, out uv01, false, true);
            pMeshData.Add4Uvs(uv00, uv10, uv11, uv01, this.containsAlpha);
        }

        /// <summary>
        /// Collision top is the single slope from the top edge at z = +0.5 to the bottom edge at z
        /// = -0.5, not the two treads. The collider calls pass an extra false and add no UVs.
        /// </summary>
        public override void FaceDataUpCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pGenerateColliders, this.containsAlpha, false);
        }

        /// <summary>
        /// Collision bottom is the same full square as the visible bottom.
        /// </summary>
        public override void FaceDataDownCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders, this.containsAlpha, false);
        }

        /// <summary>
        /// Collision back is the full square at z = +0.5, matching the visible south face.
        /// </summary>
        public override void FaceDataSouthCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections), 
                pGenerateColliders, this.containsAlpha, false);
        }

        /// <summary>
        /// Triangle on x = +0.5 under the collision slope, with the same corners as the oblique
        /// block's east face.
        /// </summary>
        public override void FaceDataEastCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pGenerateColliders, this.containsAlpha, false);
        }

        /// <summary>
        /// Mirror triangle on x = -0.5 that closes the ramp shape on the west side.
        /// </summary>
        public override void FaceDataWestCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders, this.containsAlpha, false);
        }
    }
}
