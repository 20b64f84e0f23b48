/*
 * Main menu scene singleton that holds the menu manager. On Start it sends the first-start hit and
 * a MainMenu screen hit.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead {
    public class CMainGameController : SolvoTix.CSingleton<CMainGameController> {
        [Tooltip("Reference na hlavni menu manger")]
        public CMenuManager menuManager;

        #region Unity lifetime functions
        void Start() {
            CCraftingDead.Instance.ga.FirstStartGameHit();
            CCraftingDead.Instance.ga.SendScreenHit("MainMenu");
        }

        #endregion
    }
}
