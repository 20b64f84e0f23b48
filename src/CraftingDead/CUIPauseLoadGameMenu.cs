/*
 * Back button of the pause menu's load-game screen. It closes the current in-game menu.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CraftingDead {
    public class CUIPauseLoadGameMenu : CMonoBehaviour {
        #region UI Callbacks

        public void ButtonBack() {
            CInGameController.Instance.inGameManager.CloseActualMenu();
        }

        #endregion
    }

}
