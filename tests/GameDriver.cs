using System;
using System.IO;
using CraftingDead;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// What the tests that play the game through the host share: a fresh engine and a temporary data
	/// folder for each test, the host started from it and quit after the test, the player's typed
	/// commands and waits for frames. Dispose puts back what a test changed: the data and assets
	/// folders, the frame pace and the console's output.
	/// </summary>
	public abstract class GameDriver : IDisposable
	{
		/// <summary>The test's own data folder (the host's persistentDataPath), deleted after it.</summary>
		protected readonly string data;
		/// <summary>What the game logged while the host ran (StartHost sends the console here).</summary>
		protected readonly StringWriter console = new StringWriter();
		readonly string oldData = Application.persistentDataPath;
		readonly string oldAssets = Application.dataPath;
		readonly double oldFrameSeconds = Commands.FrameSeconds;
		readonly TextWriter oldOut = Console.Out;
		bool started;

		/// <param name="name">Names the data folder (name-test-...).</param>
		protected GameDriver(string name)
		{
			data = Path.Combine(Path.GetTempPath(), name + "-test-" + Guid.NewGuid().ToString("N"));
			Engine.Reset();
		}

		public virtual void Dispose()
		{
			if (started)
				Program.Quit();
			Console.SetOut(oldOut);
			Commands.FrameSeconds = oldFrameSeconds;
			Application.persistentDataPath = oldData;
			Application.dataPath = oldAssets;
			try { Directory.Delete(data, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		}

		/// <summary>The host started on a scene from the data folder, as the console host starts it
		/// (frames at Unity's 30 fps).</summary>
		protected void Launch(string scene = Scenes.MainMenu)
		{
			started = true;
			Program.Start(data, scene);
		}

		/// <summary>The host started on a scene, its log kept in console and its frames run back to back.</summary>
		protected void StartHost(string scene)
		{
			Console.SetOut(console);
			Commands.FrameSeconds = 0;
			Launch(scene);
		}

		/// <summary>The host with a small render distance (the options slider), at a fixed random seed.</summary>
		protected void StartHost(int seed, int renderDistance = 2)
		{
			UnityEngine.Random.InitState(seed);
			StartHost(Scenes.MainMenu);
			Run("click ButtonOptions");
			Run("slide SliderRenderDistance " + renderDistance);
			Run("click ButtonBack");
		}

		/// <summary>The host as StartHost starts it, then a new world (named T unless named), played
		/// until the HUD is up (survival: past the help).</summary>
		protected CInGameController StartWorld(bool survival, int seed, int renderDistance = 2, string name = "T")
		{
			StartHost(seed, renderDistance);
			return NewWorld(survival, name);
		}

		/// <summary>A new world from the main menu, played until the HUD is up (survival: past the help).</summary>
		protected static CInGameController NewWorld(bool survival, string name = "T")
		{
			Run("click ButtonCreateNewWorld");
			Run("type InputWorldName " + name);
			Run(survival ? "toggle ToggleSurvival on" : "toggle ToggleCreative on");
			Run("click ButtonNewGame");
			var game = WaitForWorld();
			if (survival)
				Run("click ButtonOK");
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			Assert.False(game.paused);
			return game;
		}

		/// <summary>The game scene played until its loading screen is gone, and two frames more.</summary>
		protected static CInGameController WaitForWorld()
		{
			Commands.Step(1);
			var game = CInGameController.Instance;
			Assert.True(WaitFor(() => !Kit.Get<CUILoadingScreen>(game, "loadingScreen").gameObject.activeSelf, 900), "the world was not generated");
			Commands.Step(2);
			return game;
		}

		/// <summary>The app closed and started again from the same data folder.</summary>
		protected void Restart()
		{
			Program.Quit();
			Program.Start(data);
		}

		/// <summary>Picks an item from the inventory tab of the cross menu into the selected hotbar slot.</summary>
		protected static void Select(string item)
		{
			Run("click ButtonCraft");
			Run("click ButtonTabBlocks");
			Run("wait 2");
			Run("click Item" + item);
			Run("click ButtonCrossBack");
			Run("wait 2");
			Assert.Equal(item, CInGameController.Instance.handPicker.getHandedBlock.ToString());
		}

		/// <summary>Steps frames until the condition holds, at most the given number; whether it holds.</summary>
		protected static bool WaitFor(Func<bool> condition, int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				if (condition()) return true;
				Commands.Step(1);
			}
			return condition();
		}

		/// <summary>Real-time polling for what the save writer thread does.</summary>
		protected static bool Poll(Func<bool> condition)
		{
			for (int i = 0; i < 100 && !condition(); i++)
				System.Threading.Thread.Sleep(50);
			return condition();
		}

		/// <summary>Runs a typed command, which must be understood and not answer an error; its output.</summary>
		protected static string Run(string command)
		{
			var output = new StringWriter();
			Assert.True(Commands.Run(command, output));
			Assert.DoesNotContain("error:", output.ToString());
			return output.ToString();
		}
	}
}
