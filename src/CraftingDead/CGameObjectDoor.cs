/*
 * Adds to the mesh component an inspector-set pivot point for opening and a public isOpen flag
 * that is not changed within this class.
 */
#region USINGS

using UnityEngine;

#endregion

namespace CraftingDead
{
    public class CGameObjectDoor : CGameObjectComponent
    {
        #region VARIABLES

        [Tooltip("Definuje bod, kolem ktereho se dvere oteviraji")]
        [SerializeField]
        private Vector3 _pivot;

        public bool isOpen;

        #endregion

        #region PROPERTIES

        public Vector3 pivot
        {
            get
            {
                return _pivot;
            }
        }

        #endregion
    }
}
