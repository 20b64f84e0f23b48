/*
 * Runs a pause overlay that shows a number: Show pauses the game and then activates the overlay,
 * SetText writes the number, and Hide deactivates it and unpauses only from the in-game menu.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead {

    public class CUICommercialBreak : CMonoBehaviour {

		[SerializeField] private Text numberText;

		#region Public Functions

        public void Show() {
            // Any exception is logged with the method name as a prefix and is not rethrown.
            try {
                CInGameController.Instance.SetPause(true);
                gameObject.SetActive(true);
            } catch (System.Exception ex) {
                Debug.LogError("Show: " + ex.Message);
            }
        }

        public void SetText( int pNumber ) {
            try {
                numberText.text = pNumber.ToString();
            } catch ( System.Exception ex ) {
                Debug.LogError( "SetText: " + ex.Message );
            }
        }

	    public void Hide() {
            try {
	            this.gameObject.SetActive( false );

                var controller = CInGameController.Instance;

                // Unpausing only from "InGameMenu" leaves the game paused when another menu, such
                // as "CrossMenu", is the current one as the overlay closes.
                if ( controller.inGameManager.GetActualMenu() == "InGameMenu" ) {
                    controller.SetPause( false );
                }
	        } catch ( System.Exception ex ) {
	            Debug.LogError( "Hide: " + ex.Message );
	        }
		}

		#endregion Public Functions
	}
}
