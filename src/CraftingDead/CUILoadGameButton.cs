using SolvoTix;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace CraftingDead {
    /// <summary>
    /// Button to nadeti jednoho worldu
    /// </summary>
    public class CUILoadGameButton : CMonoBehaviour {

        [Tooltip("Povinne. Nazev ulozene pozice")]
        [SerializeField]
        private Text worldNameText;

        /// <summary>
        /// Set button in editor
        /// </summary>
        public void SetWorld(string pWorldName) {
            worldNameText.text = pWorldName;
        }

        // UI callback
        public void ButtonClick() {
            CCraftingDead.Instance.LoadGame(worldNameText.text);
            CCraftingDead.Instance.LoadGameScene();
        }
    }
}
