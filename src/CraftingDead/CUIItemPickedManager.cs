using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// Obsazuje zobrazovani ziskavani polozky pri prijmuti ziskanych polozek
    /// </summary>
    public class CUIItemPickedManager : CMonoBehaviour
    {
        //Pocet UI ziskanych polozek
        private const int uiItemsCount = 3;

        /// <summary>
        /// Must hold at least uiItemsCount entries, because the loop indexes by that constant and
        /// not by the array length.
        /// </summary>
        [Tooltip("UI ziskanych polozek")]
        [SerializeField]
        private CUIItemPickedComponent[] uiItems;

        //Ukazatel na momentalne zobrazovane UI
        private int uiItemPointer = 0;

        //===PUBLIC METHODS===
        public void PickedItem(EBlockType pType, int pAmount = 1)
        {
            // The entry under the pointer shows the new item and every other entry moves up one
            // step, so the newest pickup always appears at the base height.
            for(int i = 0; i < uiItemsCount; i++)
            {
                if (i == uiItemPointer)
                {
                    uiItems[i].PickedItem(pType, pAmount);
                } else
                {
                    uiItems[i].Move();
                }
            }
            // The pointer cycles 0, 1, 2, 0; the fourth pickup reuses the slot of the first.
            uiItemPointer = ++uiItemPointer % uiItemsCount;
            
        }
    }
}
