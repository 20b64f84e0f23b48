/*
 * Rename screen. It shows the current world name when opened, passes the edited text to the world
 * on confirm, and closes itself on confirm or back.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace CraftingDead {
    public class CUIRenameMenu : MonoBehaviour {
        [Tooltip("Povinne. Zadavany text")]
        [SerializeField]
        InputField inputField;

        #region Unity lifetime functions

        void OnEnable() {
            inputField.text = CInGameController.Instance.world.worldName;
        }

        #endregion
        
        public void ButtonRenameGameAction() {
            // The field's text is passed as typed, including when it is empty.
            CInGameController.Instance.world.SetNewName(inputField.text);
            CloseMenu();
        }

        public void ButtonBackToGameAction() {
            CloseMenu();
        }

        void CloseMenu() {
            CInGameController.Instance.inGameManager.CloseActualMenu();
        }
    }
}
