/*
 * Tints the screen and widens the camera's field of view while the block one step above the
 * player's position is water, and restores both when it is not. Awake takes the world from the
 * in-game singleton and the player's transform from the player manager. Update checks the block
 * each frame and writes the filter and camera only when the state changes, which isFilterActive
 * tracks. Reset clears the image's sprite and alpha and turns checking back on.
 */
using SolvoTix;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace CraftingDead {
    public  class CFilterController : CMonoBehaviour {
       
        [Tooltip("Povinne. Reference na image, ktery bude slouzit jako filtr")]
        [SerializeField]
        private Image filter;

        [Tooltip("Povinne. Kamera hrace")]
        [SerializeField]
        private Camera cam;

        [Tooltip("Povinne. Pro detekci bloku, kde se hrac prave nachazi")]
        [SerializeField]
        private CPlayerManager playerManager;

        private bool isFilterActive;
        private CWorld world;
        private Transform playerPos;
        private bool active = true;

        /// <summary>
        /// Blue at 20% opacity over the view.
        /// </summary>
        private Color waterFilter = new Color(0, 0, 1, 0.2f);
        /// <summary>
        /// Fully transparent, so the image hides nothing.
        /// </summary>
        private Color normalFilter = new Color(1, 1, 1, 0);

        #region Unity lifetime functions
        void Awake() {
            CAssert.AutoCheck(this);
            world = CInGameController.Instance.world;
            playerPos = playerManager.transform;
        }

        #endregion

        public void Reset() {
            filter.sprite = null;
            var col = filter.color;
            col.a = 0;
            filter.color = col;
            active = true;
        }

        void Update() {
            if(!active) {
                return;
            }

            // Get block above camera
            var block = world.GetBlock(((CPosition3)playerPos.localPosition).Append(0, 1, 0));
            if(!isFilterActive) {
                if(block != null && block.type == EBlockType.Water01) {
                    filter.color = waterFilter;
                    cam.fieldOfView = 90;
                    isFilterActive = true;
                }
            }
            else {
                if(block == null || block.type != EBlockType.Water01) {
                    filter.color = normalFilter;
                    cam.fieldOfView = 85;
                    isFilterActive = false;
                }
            }
        }
    }
}
