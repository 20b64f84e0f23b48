/*
 * One entry in the saved-locations list. It shows a name and, when clicked, loads that name as a
 * map in map-editor mode or as a POI in any other mode.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	public class CUILoadWorldPoiButton : CMonoBehaviour
	{
		[SerializeField, Tooltip("Nazev pozice nebo POI")]
		Text nameText;

		public void SetPoi( string pPoiName )
		{
			nameText.text = pPoiName;
		}

		public void ButtonClick()
		{
			var controller = CInGameController.Instance;
			if (CCraftingDead.Instance.gameMode == CCraftingDead.EGameMode.EditorMap)
			    controller.chunkRecycler.chunkGenerator.poiGenerator.LoadMap(nameText.text);
			else
			    controller.chunkRecycler.chunkGenerator.poiGenerator.LoadPoi(nameText.text);

			// After loading, the current menu is closed, and then the menu that becomes current
			// next is closed too.
			controller.inGameManager.CloseActualMenu();
			controller.inGameManager.CloseActualMenu();
		}
	}
}
