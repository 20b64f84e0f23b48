/*
 * Options screen used both from the main menu and in game. The inGame flag picks which menu
 * manager closes it and whether changes are applied to the running game at once. OnEnable loads
 * the stored settings into the sliders, and the slider callbacks write them back.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using SolvoTix;

namespace CraftingDead {
    /// <summary>
    /// Options menu ui script
    /// </summary>
    public class CUIOptionsMenu : CMonoBehaviour {
        [SerializeField]
        [Tooltip("Posuvnik vzdalenosti vykreslovani")]
        private Slider renderDistanceSlider;

        [SerializeField]
        [Tooltip("Posuvnik citlivosti otaceni")]
        private Slider sensitivitySlider;

        [SerializeField]
        [Tooltip("Bylo menu vyvolano ze hry?")]
        bool inGame;

        private CMenuManager menuManager {
            get {
                if(inGame) return CInGameController.Instance.inGameManager;
                else return CMainGameController.Instance.menuManager;
            }
        }


        #region Unity lifetime functions

        void OnEnable() {
            var settings = CCraftingDead.Instance.settings;
            // The slider holds a tenth of the render distance, so a distance of 60 shows as 6.
            // SliderRenderDistanceMove multiplies by 10 to undo this.
            renderDistanceSlider.value = settings.renderDistance / 10.0f;
            sensitivitySlider.value = settings.touchSensitivity;
        }

        #endregion


        public void ButtonBack() {
            menuManager.CloseActualMenu();
        }


        public void SliderRenderDistanceMove(float value) {
            value *= 10;
            
            CCraftingDead.Instance.settings.renderDistance = value;
            // Outside the game the value is only stored in the settings.
            if(inGame)
                CInGameController.Instance.ApplyRenderDistance();
        }

        public void SliderSensitivityMove(float value) {
            CCraftingDead.Instance.settings.touchSensitivity = value;
            
            if(inGame)
                CInGameController.Instance.ApplySensitivity();
        }
    }
}
