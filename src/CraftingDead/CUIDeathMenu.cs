/*
 * Button handlers for the death menu; enabling the menu hides the ad banner. Respawn resets the
 * player before closing this menu, while load opens LoadGameDeathMenu on top without closing it.
 */
using SolvoTix;

namespace CraftingDead
{
	public class CUIDeathMenu : CMonoBehaviour
	{
		void OnEnable()
		{
			CCraftingDead.Instance.adController.HideBanner();
		}

		public void ButtonRespawnAction()
		{
			var controller = CInGameController.Instance;
			controller.playerManager.Respawn();
			controller.inGameManager.CloseActualMenu();
		}

		public void ButtonLoadGameMenuAction()
		{
			CInGameController.Instance.inGameManager.ShowMenu( "LoadGameDeathMenu", false );
		}

		public void ButtonBackToMainMenuAction()
		{
			CInGameController.Instance.GoToMainMenu();
		}
	}
}
