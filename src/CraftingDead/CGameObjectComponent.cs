/*
 * Exposes, read-only, the shared mesh of an inspector-assigned MeshFilter and an inspector-set
 * position offset for that mesh.
 */
#region USINGS

using UnityEngine;

#endregion

namespace CraftingDead
{
    public class CGameObjectComponent : CMonoBehaviour
    {
        #region VARIABLES

        [Tooltip("Odkaz na mesh objektu")]
        [SerializeField]
        private MeshFilter meshFilter;

        [Tooltip("Posunuti mesh objektu")]
        [SerializeField]
        private Vector3 _posOffset;

        #endregion

        #region PROPERTIES

        public Mesh sharedMesh
        {
            get
            {
                // Returns the filter's sharedMesh, not a per-instance copy, so editing it changes
                // every object using that mesh.
                return meshFilter.sharedMesh;
            }
        }

        public Vector3 posOffset
        {
            get
            {
                return _posOffset;
            }
        }

        #endregion
    }
}
