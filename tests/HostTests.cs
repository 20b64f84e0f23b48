using System.IO;
using System.Threading;
using CraftingDead;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The start, as a player types it: the host's own scenes and commands take a new survival world
	/// from the main menu to its HUD and back to the main menu through the pause menu.
	/// </summary>
	[Collection("Engine")]
	public class HostTests : GameDriver
	{
		public HostTests()
			: base("host")
		{
		}

		[Fact]
		public void NewSurvivalWorldAndBackToMainMenu()
		{
			Launch();
			string world = Path.Combine(data, "Saves", "HostTest");

			Assert.Contains("button ButtonCreateNewWorld", Run("screen"));
			Run("click ButtonCreateNewWorld");
			Run("type InputWorldName HostTest");
			Run("toggle ToggleSurvival on");
			Run("click ButtonNewGame");
			for (int i = 0; i < 120 && !File.Exists(Path.Combine(world, "ok")); i++)
				Run("wait 5");
			Assert.True(File.Exists(Path.Combine(world, "ok")), "the new world was not generated");

			// Survival opens the first-start help over the HUD; OK returns to the HUD.
			Run("wait 2");
			Assert.Equal("FirstStartHelp", CInGameController.Instance.inGameManager.GetActualMenu());
			Run("click ButtonOK");
			string hud = Run("screen");
			Assert.Equal("InGameMenu", CInGameController.Instance.inGameManager.GetActualMenu());
			Assert.Contains("menu: InGameMenu", hud);
			Assert.Contains("button ButtonPause", hud);
			Assert.Contains("health 100/100", hud);
			Assert.False(CInGameController.Instance.paused);

			// Stay until the terrain around has streamed in and the save writer has caught up: on
			// leaving, the game queues the world and player files behind every pending chunk save
			// on its writer thread, and the main menu lists only worlds whose world file exists.
			var w = CInGameController.Instance.world;
			for (int i = 0; i < 60 && (w.chunksToGenerate.Count > 0 || w.chunksToSave.Count > 0); i++)
				Run("wait 5");
			Thread.Sleep(500);
			Run("click ButtonPause");
			Assert.Equal("PausaMenu", CInGameController.Instance.inGameManager.GetActualMenu());
			Run("click ButtonMainMenu");
			Run("wait 3");
			for (int i = 0; i < 100 && !(File.Exists(Path.Combine(world, "world")) && File.Exists(Path.Combine(world, "player"))); i++)
				Thread.Sleep(100);
			Assert.True(File.Exists(Path.Combine(world, "world")));
			Assert.True(File.Exists(Path.Combine(world, "player")));
			Assert.True(File.Exists(Path.Combine(world, "ok")));

			Assert.Contains("scene MainMenu", Run("screen"));
			// The main menu listed the saves as it opened, maybe before the writer thread had
			// written the world file: the next start lists it.
			Restart();
			Assert.Contains("button ButtonLoadWorld_HostTest \"HostTest\"", Run("screen"));
		}
	}
}
