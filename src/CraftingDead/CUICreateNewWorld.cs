/*
 * Drives the create-new-world screen. OnEnable presets the creative and survival toggles from the
 * default game mode, and Awake puts the translated default name in the placeholder. The new-game
 * button passes the chosen mode and name to the game singleton, shows the loading screen, starts
 * loading the game scene and logs an analytics event.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace CraftingDead {
    public class CUICreateNewWorld : CMonoBehaviour {
        [SerializeField]
        [Tooltip("Povinne. Reference na radiobutton.")]
        Toggle toggleCreative;

        [SerializeField]
        [Tooltip("Povinne. Reference na radiobutton.")]
        Toggle toggleSurvival;

        [SerializeField]
        [Tooltip("Povinne. Reference na worldname text.")]
        Text worldNameText;

        [SerializeField]
        [Tooltip("Povinne. Reference na worldname placeholder.")]
        Text worldNamePlaceholder;

        [SerializeField]
        [Tooltip("Loading screen placeholder")]
        CUILoadingScreen loadingScreen;

        public CCraftingDead.EGameMode selectedGameMode {
            get {
                // The mode comes from toggleSurvival alone: on gives enum value 0 and off gives 1.
                // The creative toggle is not read here.
                return (CCraftingDead.EGameMode)(toggleSurvival.isOn ? 0 : 1);
            }
        }


        #region Unity lifetime functions

        void OnEnable() {
            // Any mode other than the two listed leaves both toggles as they were.
            switch(CCraftingDead.Instance.defaultGameMode) {
                case CCraftingDead.EGameMode.CreativeMode:
                    toggleCreative.isOn = true;
                    toggleSurvival.isOn = false;
                    break;
                case CCraftingDead.EGameMode.SurvivalMode:
                    toggleCreative.isOn = false;
                    toggleSurvival.isOn = true;
                    break;
            }
        }

        void Awake() {
            worldNamePlaceholder.text = CTranslation.Instance.GetText("CreateNewGameMenu.DefaultWorld");
        }


        #endregion


        #region UI Callbacks

        public void ButtonNewGameAction() {
            // An empty field falls back to the fixed name "Default World"; the placeholder only
            // displays text and is not used as the name.
            var text = string.IsNullOrEmpty(worldNameText.text) ? "Default World" : worldNameText.text;
            CCraftingDead.Instance.SetNewGame(selectedGameMode, text);
            
            loadingScreen.Show();
            CCraftingDead.Instance.LoadGameScene();

            CCraftingDead.Instance.ga.SendLogEvent(new EventHitBuilder()
                .SetEventCategory("Game")
                .SetEventAction("Create New Game")
                .SetEventLabel(selectedGameMode.ToString())
                .SetEventValue(0)
            );
        }

        public void ButtonBackAction() {
            CMainGameController.Instance.menuManager.CloseActualMenu();
        }

        #endregion
    }
}
