/*
 * OK button of the first-start help. It records that the help was shown, then closes the current
 * in-game menu.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CraftingDead {
    public class CUIStartHelp : MonoBehaviour {
        #region UI Callbacks

        public void ButtonOK() {
            
            CCraftingDead.Instance.SetFirstStartHelpShown();
            CInGameController.Instance.inGameManager.CloseActualMenu();
        }
        #endregion
    }
}
