using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using SolvoTix;

namespace CraftingDead {
    /// <summary>
    /// Lists saved maps or POIs as two-column buttons; slot 0 is left for the create-new entry.
    /// </summary>
    public class CUISaveWorldPoiMenu : CMonoBehaviour {
        [Tooltip("Povinne. Prefab tlacitka pro ukladani sveta/POI")]
        [SerializeField]
        public GameObject saveButtonPrefab;

        [Tooltip("Povinne. Vstup nazvu pozice/POI")]
        [SerializeField]
        public InputField poiNameInputField;

        [Tooltip("Povinne. Kam se budou prefaby tlacitek vkladat")]
        [SerializeField]
        public RectTransform containerTransform;

        [Tooltip("Offset, o ktery se tlacitko posune na +-x ose")]
        [SerializeField]
        public float buttonXPosition;

        [Tooltip("Odkud se zacnou tlacitka vkladat do prostoru")]
        [SerializeField]
        public Vector2 startPosition;

        [Tooltip("Posuvnik")]
        [SerializeField]
        public Scrollbar scrollBarGameObject;

        private GameObject[] buttons;

        readonly int MAX_BUTTON_VISIBLE = 3;     // Max number of visible buttons
        readonly int BUTTON_HEIGHT = 120;       // How much the container grows after every setup

        #region Unity lifetime functions

        void OnEnable() {
            List<string> saves;
            if(CCraftingDead.Instance.gameMode == CCraftingDead.EGameMode.EditorMap) {
                saves = CCraftingDead.Instance.storage.GetSavedMaps();
            } else {
                saves = CCraftingDead.Instance.storage.GetSavedPOI();
            }
            int count = saves.Count;
            if(count > 0) {
                // Setup
                buttons = new GameObject[count + 1]; // plus one for creating a new POI
                // Indices start at 1 because slot 0 of the array is reserved, so saves[i - 1] is
                // used.
                for(int i = 1; i < count + 1; ++i) {
                    CreateButton(saves[i - 1], i);
                }
            }

            // If we havent enough buttons, deactivate scrollbar
            scrollBarGameObject.interactable = count > MAX_BUTTON_VISIBLE;
        }

        // Destroy buttons on object hide
        void OnDisable() {
            // Destroy on a null slot, such as the unfilled slot 0, is ignored by Unity.
            if(buttons != null) {
                foreach(var b in buttons) {
                    Destroy(b);
                }
                buttons = null;
            }
        }

        #endregion

        void CreateButton(string pPoiName, int pPoiIndex) {
            // Instantiate button and set it to container
            GameObject button = Instantiate(saveButtonPrefab);
            button.name = "ButtonSavePOI_" + pPoiName;
            button.transform.SetParent(containerTransform, false);

            // Set button position
            float x = startPosition.x + (pPoiIndex % 2 == 0 ? -buttonXPosition : buttonXPosition);
            float y = startPosition.y - ((pPoiIndex / 2) * BUTTON_HEIGHT);
            button.transform.localPosition = new Vector3(x, y);

            // Setup button text
            CUISaveWorldPoiButton saveWorldButton = button.GetComponent<CUISaveWorldPoiButton>();
            saveWorldButton.SetPoi(pPoiName, poiNameInputField);

            // Resize container, show 2 buttons on a row
            Vector2 sizeD = containerTransform.sizeDelta;
            // Height grows by BUTTON_HEIGHT per row, as the buttons are spaced, so index 3 gives two
            // rows, 240 plus the parent rect's y.
            sizeD.y = ((pPoiIndex / 2) + 1) * BUTTON_HEIGHT + ((RectTransform) containerTransform.parent).rect.y;
            containerTransform.sizeDelta = sizeD;

            // Set button
            buttons[pPoiIndex] = button;
        }

        /// <summary>
        /// The scroll offset is the slider fraction of the full container height.
        /// </summary>
        public void ScrollBarValueChanged(float pValue) {
            Vector3 pos = containerTransform.anchoredPosition;
            pos.y = pValue * containerTransform.sizeDelta.y;
            containerTransform.anchoredPosition = pos;
        }
    }
}
