/*
 * Pause menu callbacks. They return to the game, go to the main menu, or open named sub-menus on
 * the in-game menu manager. The top banner ad is hidden while this menu is shown and is shown
 * again when the menu is disabled.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CraftingDead {
    /// <summary>
    /// Pause menu ui script
    /// </summary>
    public class CUIPausaMenu : CMonoBehaviour {

        [Tooltip("Povinne. Reference na text verze buildu")]
        [SerializeField]
        private Text versionText;

        private CInGameController gameController;

        #region Unity lifetime functions

        /// <summary>
        /// Cached once, so the callbacks rely on the in-game controller existing for as long as
        /// this menu does.
        /// </summary>
        void Awake() {
            gameController = CInGameController.Instance;
        }

        void OnEnable() {
            CCraftingDead.Instance.adController.HideBanner();
        }

        void OnDisable() {
            // OnDisable can also run while objects are being destroyed, so the game singleton is
            // checked before it is used.
            if(!CCraftingDead.IsNull)
                CCraftingDead.Instance.adController.ShowBanner();
        }

        #endregion

        #region UI Callbacks

        public void ButtonBackToGameAction() {
            gameController.inGameManager.CloseActualMenu();
        }

        public void ButtonOptionsMenuAction() {
            // Survival and creative share one options menu, and the two editor modes open the
            // editor options menu. Any other mode opens nothing.
            switch(gameController.gameMode) {
                case CCraftingDead.EGameMode.SurvivalMode:
                case CCraftingDead.EGameMode.CreativeMode:
                    gameController.inGameManager.ShowMenu("InGameOptionsMenu");
                    break;

                case CCraftingDead.EGameMode.EditorPoi:
                case CCraftingDead.EGameMode.EditorMap:
                    gameController.inGameManager.ShowMenu("InGameEditorOptionsMenu");
                    break;
            }
        }


        public void ButtonLoadGameMenuAction() {
            gameController.inGameManager.ShowMenu("LoadGamePausaMenu");          
        }

        public void ButtonRenameGameMenuAction() {
            gameController.inGameManager.ShowMenu("RenameMenu");
        }

        public void ButtonBackToMainMenuAction() {
            gameController.GoToMainMenu();
        }

        public void ButtonSaveEditorMenuAction() {
            gameController.inGameManager.ShowMenu("SaveEditorMenu");
        }

        public void ButtonLoadEditorMenuAction() {
            gameController.inGameManager.ShowMenu("LoadEditorMenu");
        }

        #endregion

    }

}
