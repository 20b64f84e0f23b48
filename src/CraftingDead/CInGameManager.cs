/*
 * Registers every in-game menu with the base menu manager, connects menu changes to the
 * controller's pause and to analytics screen hits, and opens InGameMenu in Awake. Start sends the
 * first screen hit, then opens FirstStartHelp on top in survival mode unless the debug config or
 * the already-shown flag prevents it. Awake needs the CInGameController and CCraftingDead
 * instances to exist already.
 */
using SolvoTix;

using UnityEngine;

namespace CraftingDead
{
	public class CInGameManager : CMenuManager
	{
		[SerializeField, Tooltip("Povinne. Reference na vsetky menu.")]
		CAddMenuComponent[] menus;
		[SerializeField, Tooltip("HUD objekty v hre.")]
		RectTransform[] uiRectTransforms;

		public bool IsInCrossMenu { get { return GetActualMenu() == "CrossMenu"; } }
		public bool IsInDeathMenu { get { return GetActualMenu() == "DeathMenu"; } }
		public bool IsInChestMenu { get { return GetActualMenu() == "ChestMenu"; } }
		/// <summary>
		/// Cross, chest and death menus are the menus that do not pause the game.
		/// </summary>
		public bool IsInNotPausedMenu { get { return IsInCrossMenu || IsInChestMenu || IsInDeathMenu; } }

		void Awake()
		{
			CAssert.AutoCheck(this);
			
			foreach( var item in menus )
				AddMenu( item );
			
			SetShowMenuAction( CInGameController.Instance.SetPause );
			SetGoogleAnalytics( CCraftingDead.Instance.ga.SendScreenHit );

			ShowMenu( "InGameMenu" );
		}

		void Start()
		{
			CCraftingDead.Instance.ga.SendScreenHit( "InGameMenu" );
	
			if( CInGameController.Instance.gameMode == CCraftingDead.EGameMode.SurvivalMode
			    && !CConfigDebug.Instance.noShowHelp
			    && !CCraftingDead.Instance.firstStartHelpShown )
			    ShowMenu( "FirstStartHelp", false );
		}
	}
}
