using UnityEngine;
using UnityEngine.UI;
using SolvoTix;

namespace CraftingDead {
    
    /// <summary>
    /// Scrollbar button - moves the scrollbar by a fixed step
    /// </summary>
    public class CScrollbarButton : CMonoBehaviour
    {
        [SerializeField]
        private Scrollbar scrollBar;
            
        public void OnScrollButtonClick(bool isButtonDown)
        {
            if (isButtonDown)
            {
                // Each click moves the scrollbar by a tenth of its 0 to 1 range, and Unity clamps
                // the value at the ends.
                scrollBar.value -= 0.1f;
            }
            else
            {
                scrollBar.value += 0.1f;
            }
        }
    }
}
