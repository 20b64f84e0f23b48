using SolvoTix;
using UnityEngine;

namespace CraftingDead {
    /// <summary>
    /// Inherity od <see cref="CMenuManager"/>
    /// Post init configure main menu manager (add menus).
    /// </summary>
    public class CMainMenuManager : CMenuManager {
        [SerializeField]
        [Tooltip("Povinne. Reference na menu.")]
        private GameObject mainMenuGO;

        [SerializeField]
        [Tooltip("Povinne. Reference na menu.")]
        private GameObject optionsMenuGO;

        [SerializeField]
        [Tooltip("Povinne. Reference na menu.")]
        private GameObject createNewWorldMenuGO;

        #region Unity lifetime functions

        /// <summary>
        /// Menu names must match the ShowMenu calls elsewhere; ads are stopped while in the main
        /// menu.
        /// </summary>
        void Awake() {
            AddMenu("MainMenu", mainMenuGO, false);
            AddMenu("CreateNewWorld", createNewWorldMenuGO, false);
            AddMenu("OptionsMenu", optionsMenuGO, false);
            SetGoogleAnalytics(CCraftingDead.Instance.ga.SendScreenHit);
            CCraftingDead.Instance.adController.StopDisplayingAds();
        }

        /// <summary>
        /// GetKeyDown fires once per press, so one long press closes only one menu.
        /// </summary>
        void Update() {
            // Escape is for android back button 
            if(Input.GetKeyDown(KeyCode.Escape)) {
                // Exit in main menu, else return to previous menu or ingame
                if(GetActualMenu() == string.Empty) {
                    Application.Quit();
                } else {
                    CloseActualMenu();                    
                }
            }
        }
        #endregion
    }
}
