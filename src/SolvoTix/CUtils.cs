using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Obecne pomocne metody
    /// </summary>
    public static class CUtils
    {
        /// <summary>
        /// Nastavi aktivitu objektu; an object already in that state is left untouched, so no
        /// OnEnable/OnDisable is sent again.
        /// </summary>
        public static void SetActive(GameObject pObject, bool pActive)
        {
            if (pObject.activeSelf != pActive)
                pObject.SetActive(pActive);
        }
    }
}
