/*
 * Places the outline cube at a given position and shows it, or hides it by deactivating its
 * object.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Reperezentuje obrysovaci krychli
    /// </summary>
    public class COutlineCube : CMonoBehaviour
    {
        //===PUBLIC METHODS===
        public void Show(Vector3 pPosition)
        {
            transform.position = pPosition;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
