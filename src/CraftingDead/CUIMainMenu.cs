/*
 * Main menu button callbacks. Two open menus by the names the main menu manager registered, and
 * one opens an external page in the browser.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead {
    public class CUIMainMenu : CMonoBehaviour {

        #region UI Callback

        public void ButtonCreateNewWorldAction() {
            CMainGameController.Instance.menuManager.ShowMenu("CreateNewWorld");
        }

        public void ButtonOptionsAction() {
            CMainGameController.Instance.menuManager.ShowMenu("OptionsMenu");
        }

        public void ButtonMoreGamesAction() {
            Application.OpenURL("https://games.example/cf-moregames");
        }
        #endregion
    }
}
