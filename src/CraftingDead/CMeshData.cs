/*
 * Collects geometry for three separate meshes: a solid render mesh (vertices, triangles, uv), a
 * transparent render mesh (the Transparent lists) and a collider mesh (colVertices, colTriangles).
 * The Add methods append vertices first and then triangle indices computed from the list's new
 * Count. This way the indices point at the vertices just added and are counted within that list
 * alone. Callers clear, add faces, then read the public lists. Uv lists are filled either by
 * AddFace and AddMeshFace or separately through the Add*Uvs methods, and should end the same
 * length as their vertex list.
 */
namespace CraftingDead
{
    using System.Collections.Generic;
    using UnityEngine;

    public class CMeshData
    {
        /// <summary>
        /// Only starting capacities; the lists still grow past them.
        /// </summary>
        private const int C_COLLIDER_MESH_SIZE = 32000;
        private const int C_SOLID_MESH_SIZE = 32000;
        /// <summary>
        /// Transparent geometry starts with a much smaller capacity than the solid and collider
        /// lists.
        /// </summary>
        private const int C_TRANSPARENT_MESH_SIZE = 1000;
        /// <summary>
        /// Index list into colVertices; every three entries form one triangle.
        /// </summary>
        public readonly List<int> colTriangles = new List<int>(C_COLLIDER_MESH_SIZE);
        public readonly List<Vector3> colVertices = new List<Vector3>(C_COLLIDER_MESH_SIZE);
        /// <summary>
        /// Indices into vertices, three per triangle; uv holds one coordinate per entry of
        /// vertices.
        /// </summary>
        public readonly List<int> triangles = new List<int>(C_SOLID_MESH_SIZE);
        public readonly List<Vector2> uv = new List<Vector2>(C_SOLID_MESH_SIZE);
        /// <summary>
        /// Indices into verticesTransparent, with uvTransparent matching that list entry for entry.
        /// </summary>
        public readonly List<int> trianglesTransparent = new List<int>(C_TRANSPARENT_MESH_SIZE);
        public readonly List<Vector2> uvTransparent = new List<Vector2>(C_TRANSPARENT_MESH_SIZE);
        public readonly List<Vector3> vertices = new List<Vector3>(C_SOLID_MESH_SIZE);
        public readonly List<Vector3> verticesTransparent = new List<Vector3>(C_TRANSPARENT_MESH_SIZE);

        /// <summary>
        /// Takes Vector3 values but stores only x and y, because the cast drops the z component.
        /// </summary>
        public void Add3Uvs(Vector3 pUV1, Vector3 pUV2, Vector3 pUV3, bool pTransparent)
        {
            // pTransparent picks which uv list receives the values, so it has to match the flag
            // used for the vertices.
            if (pTransparent)
            {
                uvTransparent.Add((Vector2) pUV1);
                uvTransparent.Add((Vector2) pUV2);
                uvTransparent.Add((Vector2) pUV3);
            }
            else
            {
                uv.Add((Vector2) pUV1);
                uv.Add((Vector2) pUV2);
                uv.Add((Vector2) pUV3);
            }
        }

        /// <summary>
        /// Four uvs for one quad, appended in the same order as the quad's vertices.
        /// </summary>
        public void Add4Uvs(Vector2 pUV1, Vector2 pUV2, Vector2 pUV3, Vector2 pUV4, bool pTransparent)
        {
            if (pTransparent)
            {
                uvTransparent.Add(pUV1);
                uvTransparent.Add(pUV2);
                uvTransparent.Add(pUV3);
                uvTransparent.Add(pUV4);
            }
            else
            {
                uv.Add(pUV1);
                uv.Add(pUV2);
                uv.Add(pUV3);
                uv.Add(pUV4);
            }
        }

        /// <summary>
        /// Appends the whole array to one uv list; its length must match the vertices added for it.
        /// </summary>
        public void AddAllUvs(Vector2[] pUVs, bool pTransparent)
        {
            if (pTransparent)
            {
                uvTransparent.AddRange(pUVs);
            }
            else
            {
                uv.AddRange(pUVs);
            }
        }

        /// <summary>
        /// Collider only: pTransparent is never read, and nothing goes to the render lists or uvs.
        /// </summary>
        public void AddColliderFace(Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, Vector3 vertex4, bool pTransparent)
        {
            int count;
            colVertices.Add(vertex1);
            colVertices.Add(vertex2);
            colVertices.Add(vertex3);
            colVertices.Add(vertex4);
            // With an empty list, Count is 4 here and the quad becomes triangles 0,1,2 and 0,2,3.
            // After one earlier quad they are 4,5,6 and 4,6,7.
            count = colVertices.Count;
            colTriangles.Add(count - 4);
            colTriangles.Add(count - 3);
            colTriangles.Add(count - 2);
            colTriangles.Add(count - 4);
            colTriangles.Add(count - 2);
            colTriangles.Add(count - 1);
        }

        /// <summary>
        /// Adds one triangle with its uvs. pGenerateMesh false skips the render lists but still
        /// honours pGenerateCollider, so a face can be collision-only, render-only or both.
        /// </summary>
        public void AddFace(Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, Vector2 uv1, Vector2 uv2, Vector2 uv3, bool pTransparent, bool pGenerateCollider, bool pGenerateMesh = true)
        {
            int count;
            if (pGenerateMesh)
            {
                if (pTransparent)
                {
                    verticesTransparent.Add(vertex1);
                    verticesTransparent.Add(vertex2);
                    verticesTransparent.Add(vertex3);
                    // Read after the three adds: a list that held 6 vertices now has 9, giving
                    // indices 6, 7 and 8.
                    count = verticesTransparent.Count;
                    trianglesTransparent.Add(count - 3);
                    trianglesTransparent.Add(count - 2);
                    trianglesTransparent.Add(count - 1);
                    uvTransparent.Add(uv1);
                    uvTransparent.Add(uv2);
                    uvTransparent.Add(uv3);
                }
                else
                {
                    vertices.Add(vertex1);
                    vertices.Add(vertex2);
                    vertices.Add(vertex3);
                    count = vertices.Count;
                    triangles.Add(count - 3);
                    triangles.Add(count - 2);
                    triangles.Add(count - 1);
                    uv.Add(uv1);
                    uv.Add(uv2);
                    uv.Add(uv3);
                }
            }
            // The collider triangle gets its own vertex copies, so its indices are counted from
            // colVertices, not from the render list.
            if (pGenerateCollider)
            {
                colVertices.Add(vertex1);
                colVertices.Add(vertex2);
                colVertices.Add(vertex3);
                count = colVertices.Count;
                colTriangles.Add(count - 3);
                colTriangles.Add(count - 2);
                colTriangles.Add(count - 1);
            }
        }

        /// <summary>
        /// Render-only quad with uvs; the collider lists are untouched, so collision needs a
        /// separate AddColliderFace call.
        /// </summary>
        public void AddMeshFace(Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, Vector3 vertex4, Vector2 uv1, Vector2 uv2, Vector2 uv3, Vector2 uv4, bool pTransparent)
        {
            if (pTransparent)
            {
                verticesTransparent.Add(vertex1);
                verticesTransparent.Add(vertex2);
                verticesTransparent.Add(vertex3);
                verticesTransparent.Add(vertex4);
                int count = verticesTransparent.Count;
                trianglesTransparent.Add(count - 4);
                trianglesTransparent.Add(count - 3);
                trianglesTransparent.Add(count - 2);
                trianglesTransparent.Add(count - 4);
                trianglesTransparent.Add(count - 2);
                trianglesTransparent.Add(count - 1);
                uvTransparent.Add(uv1);
                uvTransparent.Add(uv2);
                uvTransparent.Add(uv3);
                uvTransparent.Add(uv4);
            }
            else
            {
                vertices.Add(vertex1);
                vertices.Add(vertex2);
                vertices.Add(vertex3);
                vertices.Add(vertex4);
                int count = vertices.Count;
                triangles.Add(count - 4);
                triangles.Add(count - 3);
                triangles.Add(count - 2);
                triangles.Add(count - 4);
                triangles.Add(count - 2);
                triangles.Add(count - 1);
                uv.Add(uv1);
                uv.Add(uv2);
                uv.Add(uv3);
                uv.Add(uv4);
            }
        }

        /// <summary>
        /// Appends ready-made indices unchanged to the chosen render list and, if asked, to
        /// colTriangles. Each index must therefore already be valid in every vertex list it lands
        /// in.
        /// </summary>
        public void AddTriangles(int[] indices, bool pGenerateCollider, bool pTransparent, bool pGenerateMesh = true)
        {
            if (pGenerateMesh)
            {
                if (pTransparent)
                {
                    trianglesTransparent.AddRange(indices);
                }
                else
                {
                    triangles.AddRange(indices);
                }
            }
            if (pGenerateCollider)
            {
                colTriangles.AddRange(indices);
            }
        }

        /// <summary>
        /// Like AddFace but without uvs, so render geometry needs its uvs added separately, for
        /// example with Add3Uvs, to keep uv and vertex counts equal.
        /// </summary>
        public void AddVerticesAndTriangles(Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, bool pGenerateCollider, bool pTransparent, bool pGenerateMesh = true)
        {
            if (pGenerateMesh)
            {
                if (pTransparent)
                {
                    verticesTransparent.Add(vertex1);
                    verticesTransparent.Add(vertex2);
                    verticesTransparent.Add(vertex3);
                    int count = verticesTransparent.Count;
                    trianglesTransparent.Add(count - 3);
                    trianglesTransparent.Add(count - 2);
                    trianglesTransparent.Add(count - 1);
                }
                else
                {
                    vertices.Add(vertex1);
                    vertices.Add(vertex2);
                    vertices.Add(vertex3);
                    int count = vertices.Count;
                    triangles.Add(count - 3);
                    triangles.Add(count - 2);
                    triangles.Add(count - 1);
                }
            }
            if (pGenerateCollider)
            {
                colVertices.Add(vertex1);
                colVertices.Add(vertex2);
                colVertices.Add(vertex3);
                int count = colVertices.Count;
                colTriangles.Add(count - 3);
                colTriangles.Add(count - 2);
                colTriangles.Add(count - 1);
            }
        }

        /// <summary>
        /// Quad version: the four vertices are split into triangles 0,1,2 and 0,2,3 relative to the
        /// first one, again with no uvs.
        /// </summary>
        public void AddVerticesAndTriangles(Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, Vector3 vertex4, bool pGenerateCollider, bool pTransparent, bool pGenerateMesh = true)
        {
            if (pGenerateMesh)
            {
                if (pTransparent)
                {
                    verticesTransparent.Add(vertex1);
                    verticesTransparent.Add(vertex2);
                    verticesTransparent.Add(vertex3);
                    verticesTransparent.Add(vertex4);
                    int count = verticesTransparent.Count;
                    trianglesTransparent.Add(count - 4);
                    trianglesTransparent.Add(count - 3);
                    trianglesTransparent.Add(count - 2);
                    trianglesTransparent.Add(count - 4);
                    trianglesTransparent.Add(count - 2);
                    trianglesTransparent.Add(count - 1);
                }
                else
                {
                    vertices.Add(vertex1);
                    vertices.Add(vertex2);
                    vertices.Add(vertex3);
                    vertices.Add(vertex4);
                    int count = vertices.Count;
                    triangles.Add(count - 4);
                    triangles.Add(count - 3);
                    triangles.Add(count - 2);
                    triangles.Add(count - 4);
                    triangles.Add(count - 2);
                    triangles.Add(count - 1);
                }
            }
            if (pGenerateCollider)
            {
                // Collider copies are independent of the render vertices, so a quad sent down both
                // paths stores its four corners twice.
                colVertices.Add(vertex1);
                colVertices.Add(vertex2);
                colVertices.Add(vertex3);
                colVertices.Add(vertex4);
                int count = colVertices.Count;
                colTriangles.Add(count - 4);
                colTriangles.Add(count - 3);
                colTriangles.Add(count - 2);
                colTriangles.Add(count - 4);
                colTriangles.Add(count - 2);
                colTriangles.Add(count - 1);
            }
        }

        /// <summary>
        /// Empties all eight lists while keeping their capacity, so one instance can be reused for
        /// each rebuild, as CInHandChunk does.
        /// </summary>
        public void Clear()
        {
            colTriangles.Clear();
            colVertices.Clear();
            vertices.Clear();
            triangles.Clear();
            uv.Clear();
            verticesTransparent.Clear();
            trianglesTransparent.Clear();
            uvTransparent.Clear();
        }
    }
}
