// Stands in for UnityEngine.Mesh and MeshFilter: geometry kept in arrays, bounds computed.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        static readonly Vector3[] NoVertices = new Vector3[0];
        static readonly Vector2[] NoUvs = new Vector2[0];
        static readonly int[] NoTriangles = new int[0];

        Vector3[] verts = NoVertices;
        Vector2[] uvs = NoUvs;
        int[] tris = NoTriangles;
        Bounds meshBounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set { verts = value == null ? NoVertices : (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set { SetTriangles(value, 0); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvs.Clone(); }
            set { uvs = value == null ? NoUvs : (Vector2[])value.Clone(); }
        }

        public int vertexCount { get { return verts.Length; } }

        public Bounds bounds { get { return meshBounds; } set { meshBounds = value; } }

        public void Clear()
        {
            verts = NoVertices;
            uvs = NoUvs;
            tris = NoTriangles;
            meshBounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void MarkDynamic()
        {
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            verts = inVertices.ToArray();
            RecalculateBounds();
        }

        public void SetTriangles(List<int> inTriangles, int submesh)
        {
            SetTriangles(inTriangles.ToArray(), submesh);
        }

        public void SetTriangles(int[] inTriangles, int submesh)
        {
            if (submesh != 0)
            {
                Debug.LogError("Mesh.SetTriangles: only submesh 0 is kept here");
                return;
            }
            if (inTriangles == null)
                inTriangles = NoTriangles;
            if (inTriangles.Length % 3 != 0)
            {
                Debug.LogError("Mesh.SetTriangles: the number of indices must be a multiple of 3");
                return;
            }
            for (int i = 0; i < inTriangles.Length; i++)
            {
                if (inTriangles[i] < 0 || inTriangles[i] >= verts.Length)
                {
                    Debug.LogError("Mesh.SetTriangles: an index points past the vertices");
                    return;
                }
            }
            tris = inTriangles == NoTriangles ? NoTriangles : (int[])inTriangles.Clone();
            RecalculateBounds();
        }

        public void SetUVs(int channel, List<Vector2> inUvs)
        {
            if (channel != 0)
            {
                Debug.LogError("Mesh.SetUVs: only channel 0 is kept here");
                return;
            }
            uvs = inUvs.ToArray();
        }

        // Normals are not kept: nothing reads them.
        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0)
            {
                meshBounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = verts[0], max = verts[0];
            for (int i = 1; i < verts.Length; i++)
            {
                Vector3 v = verts[i];
                if (v.x < min.x) min.x = v.x;
                if (v.y < min.y) min.y = v.y;
                if (v.z < min.z) min.z = v.z;
                if (v.x > max.x) max.x = v.x;
                if (v.y > max.y) max.y = v.y;
                if (v.z > max.z) max.z = v.z;
            }
            meshBounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh meshData;

        // Unity copies a shared mesh on first read of mesh; here mesh and sharedMesh are one object.
        public Mesh mesh { get { return meshData; } set { meshData = value; } }
        public Mesh sharedMesh { get { return meshData; } set { meshData = value; } }
    }
}
