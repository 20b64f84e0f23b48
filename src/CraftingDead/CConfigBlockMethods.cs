/*
 * Four kinds of block data that build geometry other than a full cube into a CMeshData: a single
 * upright quad, an X of two diagonal planes, a half-height box, and a thin upright panel at a set
 * depth. Every face override follows the same steps. It pushes four corners with
 * AddVerticesAndTriangles, fetches the matching UVs from the base class through FaceUVs or
 * FaceHalfVerticalUVs, then pushes them with Add4Uvs, which keeps the vertex and UV streams in
 * step. Each class maps its tile coordinates onto a 16-cell UV grid with a 0.0625 step, and
 * TexturePosition returns one tile whatever the face direction. The half-height and panel shapes
 * turn their corners through CUtility.Rotate with the caller's SDirectionInfo, while the billboard
 * and diagonal shapes use fixed offsets.
 */
#region USINGS

using UnityEngine;

#endregion

namespace CraftingDead
{
    #region METHODS

    #region ONE

    /// <summary>
    /// One upright quad through the block centre, tagged as a craft item; it overrides only the
    /// south face, so it emits a single quad with no collider geometry.
    /// </summary>
    public sealed class C1BillboardBlockData : CBlockDataBase
    {
        #region VARIABLES

        /// <summary>
        /// A separate tile for spriteRect, so the sprite can point at a different grid cell than
        /// the mesh faces, which use texPos.
        /// </summary>
        private CPosition2 spritePos;
        private CPosition2 texPos;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Converts the tile index into a UV rectangle where each cell is 1/16 of the 0..1 range;
        /// texPos (3, 5) gives origin (0.1875, 0.3125) and size 0.0625 on both axes, and an index
        /// of 16 or more starts at or past 1.0.
        /// </summary>
        protected override Rect texRect
        {
            get
            {
                Vector2 pos = new Vector2(texPos.x * 0.0625f, texPos.y * 0.0625f);
                return new Rect(pos, Vector2.one * 0.0625f);
            }
        }

        protected override Rect spriteRect
        {
            get
            {
                Vector2 pos = new Vector2(spritePos.x * 0.0625f, spritePos.y * 0.0625f);
                return new Rect(pos, Vector2.one * 0.0625f);
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Ignores the direction, so every face samples the same tile.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return texPos;
        }

        /// <summary>
        /// The quad is the unit square in the z = 0 plane around pos, from (-0.5, -0.5) to (0.5,
        /// 0.5); pDirections is not applied, so block rotation does not turn it, and false is
        /// passed for colliders whatever pGenerateColliders says.
        /// </summary>
        public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + new Vector3(-0.5f, -0.5f, 0f), pos + new Vector3(-0.5f, 0.5f, 0f),
                pos + new Vector3(0.5f, 0.5f, 0f), pos + new Vector3(0.5f, -0.5f, 0f),
                false,
                containsAlpha,
                true);

            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            // The corners above run bottom-left, top-left, top-right, bottom-right, and the UVs
            // are fetched and added in that same order, so each vertex gets its matching tile
            // corner.
            FaceUVs(EDirection.Front, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        /// <summary>
        /// maxHealth defaults to 0 and range to 3; the collider and alpha flags are not set here,
        /// and the category is always CraftItem.
        /// </summary>
        public C1BillboardBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, short pMaxHealth = 0, float pRange = 3f)
        {
            texPos = pTexPos;
            spritePos = pSpritePos;
            range = pRange;

            maxHealth = pMaxHealth;

            category = EBlockCategory.CraftItem;
        }

        #endregion
    }

    /// <summary>
    /// Two full-height vertical planes along the cell diagonals that cross at the centre in an X;
    /// each plane is emitted twice with opposite corner order, so it is covered from both sides.
    /// </summary>
    public sealed class C1DiagonalTexturesBlockData : CBlockDataBase
    {
        #region VARIABLES

        private CPosition2 tex;
        private CPosition2 spritePos;

        #endregion

        #region PROPERTIES

        protected override Rect texRect
        {
            get
            {
                Vector2 pos = new Vector2(tex.x * 0.0625f, tex.y * 0.0625f);
                return new Rect(pos, Vector2.one * 0.0625f);
            }
        }

        protected override Rect spriteRect
        {
            get
            {
                Vector2 pos = new Vector2(spritePos.x * 0.0625f, spritePos.y * 0.0625f);
                return new Rect(pos, Vector2.one * 0.0625f);
            }
        }

        #endregion

        #region METHODS

        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return tex;
        }

        #region LEFT

        /// <summary>
        /// Plane from (x 0.5, z -0.5) to (x -0.5, z 0.5); all four diagonal quads use
        /// EDirection.Right UVs, so they share one tile and orientation.
        /// </summary>
        public override void FaceDataLeftFrontDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + new Vector3(0.5f, -0.5f, -0.5f), pos + new Vector3(0.5f, 0.5f, -0.5f),
                pos + new Vector3(-0.5f, 0.5f, 0.5f), pos + new Vector3(-0.5f, -0.5f, 0.5f),
                pGenerateColliders,
                containsAlpha,
                true);

            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            FaceUVs(EDirection.Right, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        /// <summary>
        /// The same plane as the left-front quad with its corners in reverse order, which flips the
        /// winding so the quad faces the other side.
        /// </summary>
        public override void FaceDataLeftBackDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + new Vector3(-0.5f, -0.5f, 0.5f), pos + new Vector3(-0.5f, 0.5f, 0.5f),
                pos + new Vector3(0.5f, 0.5f, -0.5f), pos + new Vector3(0.5f, -0.5f, -0.5f),
                pGenerateColliders,
                containsAlpha,
                true);

            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            FaceUVs(EDirection.Right, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        #endregion

        #region RIGHT

        /// <summary>
        /// The second diagonal, from (x 0.5, z 0.5) to (x -0.5, z -0.5); together with the left
        /// pair it forms the X.
        /// </summary>
        public override void FaceDataRightFrontDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + new Vector3(0.5f, -0.5f, 0.5f), pos + new Vector3(0.5f, 0.5f, 0.5f),
                pos + new Vector3(-0.5f, 0.5f, -0.5f), pos + new Vector3(-0.5f, -0.5f, -0.5f),
                pGenerateColliders,
                containsAlpha,
                true);

            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            FaceUVs(EDirection.Right, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        /// <summary>
        /// The reverse-order twin of the right-front quad, covering that plane's opposite side.
        /// </summary>
        public override void FaceDataRightBackDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + new Vector3(-0.5f, -0.5f, -0.5f), pos + new Vector3(-0.5f, 0.5f, -0.5f),
                pos + new Vector3(0.5f, 0.5f, 0.5f), pos + new Vector3(0.5f, -0.5f, 0.5f),
                pGenerateColliders,
                containsAlpha,
                true);

            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            FaceUVs(EDirection.Right, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        #endregion

        /// <summary>
        /// All physical and render flags are copied from pBlockInfo; hasEmptySpaces is taken from
        /// its transparent field.
        /// </summary>
        public C1DiagonalTexturesBlockData(CPosition2 pTex, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
        {
            tex = pTex;
            spritePos = pSpritePos;

            maxHealth = pBlockInfo.maxHealth;
            hasBoxCollider = pBlockInfo.hasBoxCollider;
            hasMeshCollider = pBlockInfo.hasMeshCollider;
            hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            hasEmptySpaces = pBlockInfo.transparent;
            containsAlpha = pBlockInfo.containsAlpha;
            range = pBlockInfo.range;
        }

        #endregion
    }

    /// <summary>
    /// A box filling the lower half of the cell, y -0.5 to 0: the top face sits at mid-height and
    /// the four sides are half as tall, with all corners turned by pDirections.
    /// </summary>
    public sealed class C1HalfTextureBlockData : CBlockDataBase
    {
        #region VARIABLES

        private CPosition2 texPos;
        private CPosition2 spritePos;

        /// <summary>
        /// Passed to FaceHalfVerticalUVs by every side face to choose which half of the tile maps
        /// onto the half-height side; it is set only in the constructor and defaults to true.
        /// </summary>
        private bool bottomUV;

        #endregion

        #region PROPERTIES

        protected override Rect texRect
        {
            get
            {
                Vector2 pos = new Vector2(texPos.x * 0.0625f, texPos.y * 0.0625f);
                return new Rect(pos, Vector2.one * 0.0625f);
            }
        }

        protected override Rect spriteRect
        {
            get
            {
                Vector2 pos = new Vector2(spritePos.x * 0.0625f, spritePos.y * 0.0625f);
                return new Rect(pos, Vector2.one * 0.0625f);
            }
        }

        #endregion

        #region METHODS

        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return texPos;
        }

        /// <summary>
        /// The top sits at y = 0, the middle of the cell, not at 0.5; its UVs are looked up with
        /// pDirections.textureDirection rather than a fixed direction.
        /// </summary>
        public override void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, 0f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, 0.5f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                true);

            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            FaceUVs(pDirections.textureDirection, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        /// <summary>
        /// The bottom sits at y = -0.5; unlike the other faces, its UVs always use EDirection.Down.
        /// </summary>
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
            FaceUVs(EDirection.Down, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        /// <summary>
        /// Each side spans y -0.5 to 0; this one lies at z = 0.5, and East, South and West repeat
        /// the pattern at x = 0.5, z = -0.5 and x = -0.5.
        /// </summary>
        public override void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                true);

            // Spodni/Horni Textura pro polovinu UV
            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            FaceHalfVerticalUVs(pDirections.textureDirection, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos, bottomUV);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        /// <summary>
        /// East side at x = 0.5, running from z -0.5 to 0.5.
        /// </summary>
        public override void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                true);

            // Spodni/Horni Textura pro polovinu UV
            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            FaceHalfVerticalUVs(pDirections.textureDirection, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos, bottomUV);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        /// <summary>
        /// South side at z = -0.5, running from x -0.5 to 0.5.
        /// </summary>
        public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                true);

            // Spodni/Horni Textura pro polovinu UV
            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            FaceHalfVerticalUVs(pDirections.textureDirection, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos, bottomUV);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        /// <summary>
        /// West side at x = -0.5, running from z 0.5 to -0.5.
        /// </summary>
        public override void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                true);

            // Spodni/Horni Textura pro polovinu UV
            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            FaceHalfVerticalUVs(pDirections.textureDirection, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos, bottomUV);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        /// <summary>
        /// pBottomUV defaults to true; the other fields are copied from pBlockInfo the same way as
        /// for the diagonal block.
        /// </summary>
        public C1HalfTextureBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, SBlockInfo pBlockInfo, bool pBottomUV = true)
        {
            texPos = pTexPos;
            spritePos = pSpritePos;
            bottomUV = pBottomUV;

            maxHealth = pBlockInfo.maxHealth;
            hasBoxCollider = pBlockInfo.hasBoxCollider;
            hasMeshCollider = pBlockInfo.hasMeshCollider;
            hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            hasEmptySpaces = pBlockInfo.transparent;
            containsAlpha = pBlockInfo.containsAlpha;
            range = pBlockInfo.range;
        }

        #endregion
    }

    /// <summary>
    /// A thin upright panel at depth ZPos along z, made of a front quad and a back quad 0.004 apart
    /// and a top strip that closes the gap between them.
    /// </summary>
    public class C1MidTextureBlockData : CBlockDataBase
    {
        #region VARIABLES

        private CPosition2 texPos;
        private CPosition2 spritePos;

        /// <summary>
        /// Backing field for ZPos, written only through its clamping setter.
        /// </summary>
        private float _zPos;

        #endregion

        #region PROPERTIES

        protected override Rect texRect
        {
            get
            {
                Vector2 pos = new Vector2(texPos.x * 0.0625f, texPos.y * 0.0625f);
                return new Rect(pos, Vector2.one * 0.0625f);
            }
        }

        protected override Rect spriteRect
        {
            get
            {
                Vector2 pos = new Vector2(spritePos.x * 0.0625f, spritePos.y * 0.0625f);
                return new Rect(pos, Vector2.one * 0.0625f);
            }
        }

        /// <summary>
        /// Clamps the value to [-0.5, 0.5] so the panel stays inside the cell, for example 0.8
        /// becomes 0.5 and -2 becomes -0.5; at either limit the 0.002 offsets still put one quad
        /// 0.002 past the cell boundary.
        /// </summary>
        private float ZPos
        {
            get
            {
                return _zPos;
            }
            set
            {
                if (value > 0.5f)
                {
                    _zPos = 0.5f;
                }
                else if (value < -0.5f)
                {
                    _zPos = -0.5f;
                }
                else
                {
                    _zPos = value;
                }
            }
        }

        #endregion

        #region METHODS

        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return texPos;
        }

        #region STANDARD TEXTURES

        /// <summary>
        /// The front quad sits 0.002 forward of ZPos and the south quad 0.002 behind it, so the two
        /// are separate surfaces rather than coplanar; with ZPos 0 they lie at z 0.002 and -0.002.
        /// This quad uses the Front UVs.
        /// </summary>
        public override void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, ZPos + 0.002f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, ZPos + 0.002f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, ZPos + 0.002f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, ZPos + 0.002f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                true);

            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            FaceUVs(EDirection.Front, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        /// <summary>
        /// The back quad at ZPos - 0.002, with corners in mirror order so it faces -z; it samples
        /// the Back UVs.
        /// </summary>
        public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, ZPos - 0.002f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, ZPos - 0.002f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, ZPos - 0.002f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, ZPos - 0.002f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                true);

            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            FaceUVs(EDirection.Back, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        /// <summary>
        /// Thin top strip 0.004 thick at y = 0.5, spanning the gap between the front and back
        /// quads.
        /// </summary>
        public override void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, 0.5f, ZPos + 0.002f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, ZPos - 0.002f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, ZPos - 0.002f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, ZPos + 0.002f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                true);

            // The whole Back tile is squeezed onto this strip, which is 1 wide and 0.004 deep.
            Vector2 botLeftPos, topLeftPos, topRightPos, botRightPos;
            FaceUVs(EDirection.Back, out botLeftPos, out topLeftPos, out topRightPos, out botRightPos);
            pMeshData.Add4Uvs(botLeftPos, topLeftPos, topRightPos, botRightPos, containsAlpha);
        }

        /// <summary>
        /// pZPos goes through the ZPos setter, so an out-of-range value is clamped before any face
        /// is built.
        /// </summary>
        public C1MidTextureBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, SBlockInfo pBlockInfo, float pZPos = 0f)
        {
            texPos = pTexPos;
            spritePos = pSpritePos;
            ZPos = pZPos;

            maxHealth = pBlockInfo.maxHealth;
            hasBoxCollider = pBlockInfo.hasBoxCollider;
            hasMeshCollider = pBlockInfo.hasMeshCollider;
            hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            hasEmptySpaces = pBlockInfo.transparent;
            containsAlpha = pBlockInfo.containsAlpha;
            range = pBlockInfo.range;
        }

        #endregion

        #endregion
    }

    #endregion

    #endregion
}
