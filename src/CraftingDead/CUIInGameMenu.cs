/*
 * Opens the pause menu from the in-game HUD and switches all HUD objects on or off together.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	public class CUIInGameMenu : CMonoBehaviour
	{
		[SerializeField, Tooltip("Povinne. Reference na vsetky menu.")]
		GameObject[] hudObjects;

		CInGameManager menuManager;

		void Awake()
		{
			CAssert.AutoCheck(this);

			menuManager = CInGameController.Instance.inGameManager;
		}

		public void ButtonPausaMenuAction()
		{
			// The button is ignored unless InGameMenu is the current menu, so it cannot open a
			// pause menu over another menu. In POI editor mode it opens EditorMenu instead of
			// PausaMenu.
			if( menuManager.GetActualMenu() != "InGameMenu" )
				return;

			switch (CInGameController.Instance.gameMode)
			{
				case CCraftingDead.EGameMode.SurvivalMode:
				case CCraftingDead.EGameMode.CreativeMode:
				case CCraftingDead.EGameMode.EditorMap:
					menuManager.ShowMenu( "PausaMenu", false );
					break;
				case CCraftingDead.EGameMode.EditorPoi:
					menuManager.ShowMenu( "EditorMenu", false );
					break;
			}
		}

		public void SetHud( bool pToggle )
		{
			foreach( var hud in hudObjects )
				hud.SetActive( pToggle );
		}
	}
}
