using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using SolvoTix;

namespace CraftingDead {
    /// <summary>
    /// Loading menu script (list of saved worlds)
    /// </summary>
    public class CUILoadingBlockMenu : CMonoBehaviour {

        [Tooltip("Povinne. Prefab tlacitka pro nahrani pozice")]
        [SerializeField]
        public GameObject loadButtonPrefab;

        [Tooltip("Povinne. Kam se budou prefaby tlacitek vkladat")]
        [SerializeField]
        public RectTransform containerTransform;

        [Tooltip("Offset, o ktery se tlacitko posune na +-x ose") ]
        [SerializeField]
        public float buttonXPosition;

        [Tooltip("Odkud se zacnou tlacitka vkladat do prostoru")]
        [SerializeField]
        public Vector2 startPosition;

        [Tooltip("Posuvnik")]
        [SerializeField]
        public Scrollbar scrollBarGameObject;

        [Tooltip("TODO: dopsat")]
        [SerializeField]
        private float containerAnchoredDeltaY;

        private GameObject[] buttons;

        private float containerAnchoredY;

        readonly int MAX_BUTTON_VISIBLE = 4;      // Max number of visible buttons
        readonly int BUTTON_HEIGHT = 120;         // How much the container grows after every setup

        #region Unity lifetime functions

        void OnEnable() {
            // Get saves
            var saves = CStorage.GetSavedWorlds();
            // The count is taken before sorting; sorting does not change it.
            int count = saves.Count;

            // Sort by date
            saves.Sort(new SFileInfoComparer());

            if(count > 0) {
                // Setup
                buttons = new GameObject[count];
                for(int i = 0; i < count; ++i) {
                    CreateButton(saves[i].name ,i);
                }
            }

            // If we havent enough buttons, deactivate scrollbar
            scrollBarGameObject.interactable = count > MAX_BUTTON_VISIBLE;
        }

        // Destroy buttons on object hide
        void OnDisable() {
            if(buttons != null) {
                foreach(var b in buttons) {
                    Destroy(b);
                }
                // Take off the rows CreateButton added, so the next open starts from the same height
                Vector2 sizeD = containerTransform.sizeDelta;
                sizeD.y -= (buttons.Length + 1) / 2 * BUTTON_HEIGHT;
                containerTransform.sizeDelta = sizeD;
                buttons = null;
            }
        }

        #endregion



        void CreateButton(string pWorldName, int pWorldIndex) {
            // Instantiate button and set it to container
            GameObject button = Instantiate(loadButtonPrefab);
            button.name = "ButtonLoadWorld_" + pWorldName;
            button.transform.SetParent(containerTransform, false);

            // Set button position
            float x = startPosition.x + (pWorldIndex%2==0 ? -buttonXPosition : buttonXPosition);
            float y = startPosition.y - ((pWorldIndex / 2) * BUTTON_HEIGHT);
            button.transform.localPosition = new Vector3(x, y);

            // Setup button text
            CUILoadGameButton loadButton = button.GetComponent<CUILoadGameButton>();
            loadButton.SetWorld(pWorldName);

            // Resize container
            if(pWorldIndex % 2 == 0) {
                // Resize container, show 2 buttons on a row
                Vector2 sizeD = containerTransform.sizeDelta;
                sizeD.y += BUTTON_HEIGHT;
                containerTransform.sizeDelta = sizeD;

                // Disallow mouse scroll to move with not used button "return"
                containerAnchoredY = System.Math.Max(sizeD.y - 240f - containerAnchoredDeltaY,0);
            }

            // Set button
            buttons[pWorldIndex] = button;
        }

        // UI callback
        public void ScrollBarValueChanged(float pValue) {
            Vector3 pos = containerTransform.anchoredPosition;
            pos.y = pValue * containerAnchoredY;
            containerTransform.anchoredPosition = pos;
        }
    }
}
