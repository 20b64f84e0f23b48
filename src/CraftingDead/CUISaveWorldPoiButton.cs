/*
 * One entry in the editor's save list. SetPoi gives it a name and the shared name input field. A
 * click copies an existing entry's name into the field and opens the confirmation dialog, and the
 * confirm handler saves under the field's text. In POI editor mode the loaded chunks' blocks are
 * packed into a serialized POI. Otherwise the current world is written as a fresh map folder with
 * its player data and chunks. Either way the current in-game menu is then closed three times.
 */
using CraftingDead;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace CraftingDead {
    public class CUISaveWorldPoiButton : CMonoBehaviour {
        [Tooltip("Povinne. Nazev pozice/POI")]
        [SerializeField]
        private Text poiNameText;

        [SerializeField]
        [Tooltip("Povinne. Reference na worldname text.")]
        InputField poiInputText;

        public void SetPoi(string pPoiName, InputField pPoiNameInputField) {
            poiInputText = pPoiNameInputField;
            poiNameText.text = pPoiName;
        }

        public void ButtonClick() {
            if(poiInputText != null) {
                // The "Create new" entry needs a typed name, so a click with an empty field does
                // nothing.
                if(poiInputText.text == string.Empty && poiNameText.text == "Create new") {
                    return;
                }

                if(poiNameText.text != "Create new") {
                    // Picking an existing entry puts its name in the field, so confirming saves
                    // under that name.
                    poiInputText.text = poiNameText.text;
                }
            }
            CInGameController.Instance.inGameManager.ShowMenu("ConfirmationDialogMenu");
        }

        public void ButtonDeniedClick() {
            CInGameController.Instance.inGameManager.CloseActualMenu();
        }

        public void ButtonConfirmationClick(string pFileName) {
            string saveName = poiInputText.text;
            // Storne all opened menus
            CInGameController inGameController = CInGameController.Instance;
            CStorage storage = CCraftingDead.Instance.storage;
            if(CInGameController.Instance.gameMode == CCraftingDead.EGameMode.EditorPoi) {
                var poi = CreatePOI();
                storage.SavePoi(poi, saveName);
            } else {
                // An existing map of the same name is deleted first, so saving overwrites it.
                if(CStorage.WorldExistOnDisk(saveName, false)) {
                    // delete world
                    CStorage.DeleteSave(saveName, false);
                }

                // Creates new world
                storage.CreateWorldFolder(saveName, false);
                // Update world data
                inGameController.world.SetName(saveName, CCraftingDead.EGameMode.EditorMap);
                // Save world with new name
                storage.SaveWorld(inGameController.world, false);
                // Save player position
                storage.SavePlayer(saveName, false);
                // Update ACList
                storage.OnWorldGenerated(saveName, false);
                // Save chunk data
                inGameController.world.SaveAllChunks();
            }
            inGameController.inGameManager.CloseActualMenu();
            inGameController.inGameManager.CloseActualMenu();
            inGameController.inGameManager.CloseActualMenu();
        }

        private CSerializedPoi CreatePOI() {
            // Block dictionaries and chunk positions are added to two parallel lists in the same
            // order, so index i of each list describes the same chunk.
            var blocks = new List<Dictionary<CPosition3, CBlock>>();
            var positions = new List<CPosition3>();
            foreach(var chunk in CInGameController.Instance.world.currentChunks) {
                blocks.Add(chunk.Value.currentBlocks);
                positions.Add(chunk.Value.position);
            }
            return new CSerializedPoi(blocks, positions);
        }
    }
}
