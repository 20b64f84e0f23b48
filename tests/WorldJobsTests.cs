using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CraftingDead;
using Host;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The main menu, new worlds, save, list, load, rename, options, pause, first-start help,
	/// autosave, the world log and day and night (jobs J1-J11, J28-J31, J44), played from the host's
	/// own scenes and typed commands; plus the rules they rest on.
	/// </summary>
	[Collection("Engine")]
	public class WorldJobsTests : GameDriver
	{
		public WorldJobsTests()
			: base("world")
		{
		}

		string Saves(string world, string file = "")
		{
			return Path.Combine(data, "Saves", world, file);
		}

		// ------------------------------------------------------------------ the jobs

		/// <summary>J1, J2: the start builds the persistent game object (English texts, settings,
		/// storage, writer thread, ads), draws the first-mode test once, stores it and preselects its
		/// mode; Escape closes the open menu, and with none open quits.</summary>
		[Fact]
		public void Start_InitialisesGame_ModeTestStoredOnceAndPreselected_EscapeClosesMenu()
		{
			StartHost(3);
			var game = CCraftingDead.Instance;
			Assert.NotNull(game.settings);
			Assert.NotNull(game.storage);
			Assert.Same(game.threadManager, game.GetComponent<CThreadController>());
			Assert.Same(game.adController, game.GetComponent<CAdController>());
			// The settings write their defaults back at the first start.
			Assert.Equal(40f, PlayerPrefs.GetFloat("sensitivity", 0));
			int drawn = PlayerPrefs.GetInt("FirstModeTest", 0);
			Assert.InRange(drawn, 1, 2);
			Assert.Contains("button ButtonCreateNewWorld", Run("screen"));

			Run("click ButtonCreateNewWorld");
			string create = Run("screen");
			Assert.Contains(drawn == 1 ? "toggle ToggleCreative on" : "toggle ToggleSurvival on", create);
			Assert.Contains("(placeholder \"My World\")", create);
			Run("key Escape 3");
			Assert.Equal("", CMainGameController.Instance.menuManager.GetActualMenu());
			Assert.False(Application.quitRequested);

			// The next start keeps the stored group and does not draw or report it again.
			PlayerPrefs.SetInt("FirstModeTest", 3 - drawn);
			PlayerPrefs.Save();
			Restart();
			Assert.Equal(3 - drawn, PlayerPrefs.GetInt("FirstModeTest", 0));
			Assert.Single(console.ToString().Split('\n'), l => l.Contains("Mode Test"));
			Run("click ButtonCreateNewWorld");
			Assert.Contains(drawn == 1 ? "toggle ToggleSurvival on" : "toggle ToggleCreative on", Run("screen"));
			Run("key Escape");
			Run("wait 1");
			Run("key Escape");
			Assert.True(Application.quitRequested);
		}

		/// <summary>J3, J9, J10: a new world without a name is "Default World" and replaces an old save
		/// of that name; the loading screen counts up; noise terrain around the origin with bedrock,
		/// ores, plants and a grass or ground top; every chunk is meshed with a collider the player
		/// stands on; the HUD shows; the folder holds the ok marker; walking streams chunks in and out.</summary>
		[Fact]
		public void NewWorld_DefaultName_TerrainAroundOrigin_Meshed_HudShown_ChunksStream()
		{
			StartHost(3);
			Directory.CreateDirectory(Saves("Default World"));
			File.WriteAllText(Saves("Default World", "player"), "{}");
			Run("click ButtonCreateNewWorld");
			Run("toggle ToggleSurvival on");
			Run("click ButtonNewGame");
			Commands.Step(1);
			var game = CInGameController.Instance;
			var loading = Kit.Get<CUILoadingScreen>(game, "loadingScreen");
			var progress = Kit.Get<Text>(loading, "progressText");
			var shown = new List<string>();
			Assert.True(WaitFor(() =>
			{
				if (shown.Count == 0 || shown[shown.Count - 1] != progress.text) shown.Add(progress.text);
				return !loading.gameObject.activeSelf;
			}, 900), "the world was not generated");
			Assert.True(shown.Count >= 5, "progress shown: " + string.Join(", ", shown));
			Assert.Equal("100 %", shown[shown.Count - 1]);

			var world = game.world;
			Assert.Equal("Default World", world.worldName);
			Assert.True(File.Exists(Saves("Default World", "ok")));
			Assert.False(File.Exists(Saves("Default World", "player")), "the old save was not replaced");
			Assert.Equal("FirstStartHelp", game.inGameManager.GetActualMenu());
			Run("click ButtonOK");
			string hud = Run("screen");
			Assert.Contains("button ButtonPause", hud);
			Assert.Contains("text HealthText \"100\"", hud);

			// Visibility 1: the 3 x 3 columns from -10 to 19 around the origin.
			var heights = new HashSet<int>();
			var types = new HashSet<EBlockType>();
			for (int x = -10; x < 20; x++)
				for (int z = -10; z < 20; z++)
				{
					int top = world.GetHighestBlock(x, z);
					Assert.InRange(top, 5, 32);
					Assert.Equal(EBlockType.DarkMaterial, world.GetBlock(new CPosition3(x, 0, z)).type);
					for (int y = 1; y <= top; y++)
					{
						var block = world.GetBlock(new CPosition3(x, y, z));
						if (block != null) types.Add(block.type);
					}
					var surface = world.GetBlock(new CPosition3(x, top, z)).type;
					if (surface != EBlockType.Deadbush && surface != EBlockType.MushroomBrown && surface != EBlockType.MushroomRed)
						heights.Add(top);
				}
			Assert.True(heights.Count > 3, "flat terrain");
			Assert.Contains(EBlockType.Stones, types);
			Assert.Contains(EBlockType.Grass, types);
			Assert.Contains(EBlockType.Coal, types);
			Assert.Contains(EBlockType.Sapphire, types);
			Assert.Contains(EBlockType.Deadbush, types);

			foreach (var chunk in world.currentChunks.Values.Where(c => !c.empty))
			{
				var opaque = Kit.Get<MeshFilter>(chunk, "meshFilter").mesh;
				var transparent = Kit.Get<MeshFilter>(chunk, "meshFilterTransparent").mesh;
				Assert.True(opaque.vertexCount + transparent.vertexCount > 0, "chunk " + chunk.position + " has no mesh");
				Assert.True(Kit.Get<MeshCollider>(chunk, "meshCollider").enabled || Kit.Get<BoxCollider>(chunk, "boxCollider").enabled, "chunk " + chunk.position + " has no collider");
			}
			RaycastHit hit;
			Assert.True(Physics.Raycast(new Vector3(3, 60, 7), Vector3.down, out hit, 100));
			Assert.Equal(world.GetHighestBlock(3, 7) + 0.5f, hit.point.y, 1);
			Assert.Equal(world.GetHighestBlock(0, 0) + 1f, game.playerTransform.position.y, 0);

			// Walking away brings the columns ahead in and drops those beyond visibility + 1.
			Run("move 0 -1 300");
			var at = CWorld.GetClosestChunkPosition(game.playerTransform.position);
			Assert.True(at.z <= -20, "the player did not walk: " + game.playerTransform.position);
			Assert.True(WaitFor(() => world.chunksToGenerate.Count == 0, 300));
			Commands.Step(5);
			var columns = new HashSet<CPosition2>(world.currentChunks.Values.Select(c => new CPosition2(c.position.x, c.position.z)));
			for (int dx = -10; dx <= 10; dx += 10)
				for (int dz = -10; dz <= 10; dz += 10)
					Assert.Contains(new CPosition2(at.x + dx, at.z + dz), columns);
			Assert.All(columns, c => Assert.True(Math.Abs(c.y - at.z) <= 20 && Math.Abs(c.x - at.x) <= 20, "column " + c + " kept"));
			// A chunk looked up and then recycled (as leaving its range does) is no longer found.
			var edge = new CPosition3(at.x + 10, 0, at.z);
			game.chunkRecycler.RecycleChunk(world.GetChunkByChunkPosition(edge));
			Assert.Null(world.GetChunkByChunkPosition(edge));
		}

		/// <summary>J30, J4, J44: leaving through the pause menu writes the world, player, NPC and chunk
		/// files and the log; the list shows saves newest first, then maps; a folder without the ok
		/// marker is deleted, one without a world file is left out.</summary>
		[Fact]
		public void SaveAndQuit_WritesFiles_ListNewestFirstThenMaps_DropsUnfinished()
		{
			var game = StartWorld(false, 3, name: "Fresh");
			OldWorld(Saves("Old"), DateTime.Now.AddDays(-1));
			OldWorld(Path.Combine(data, "Maps", "Map"), DateTime.Now.AddDays(1));
			Directory.CreateDirectory(Saves("Unfinished"));
			File.WriteAllText(Saves("Unfinished", "world"), "{}");
			Directory.CreateDirectory(Saves("NoWorld"));
			File.WriteAllText(Saves("NoWorld", "ok"), "");

			Run("move 0 -1 20");
			var position = game.playerTransform.position;
			Run("click ButtonPause");
			Assert.True(game.paused);
			Run("click ButtonMainMenu");
			Assert.Contains("scene MainMenu", Run("screen"));
			Assert.Contains("MainGame scene started", File.ReadAllText(Saves("Fresh", "log.txt")));

			// The files and the list as the next start shows them (the save writer has finished by then).
			Restart();
			Assert.True(File.Exists(Saves("Fresh", "world")) && File.Exists(Saves("Fresh", "NPC")));
			Assert.NotEmpty(Directory.GetFiles(Saves("Fresh"), "chunk_*"));
			Assert.True(Vector3.Distance(position, JsonUtility.FromJson<CSerializedPlayer>(File.ReadAllText(Saves("Fresh", "player"))).position) < 0.001f);
			string menu = Run("screen");
			int fresh = menu.IndexOf("ButtonLoadWorld_Fresh"), old = menu.IndexOf("ButtonLoadWorld_Old"), map = menu.IndexOf("ButtonLoadWorld_Map");
			Assert.True(fresh >= 0 && fresh < old && old < map, menu);
			Assert.DoesNotContain("ButtonLoadWorld_NoWorld", menu);
			Assert.True(Directory.Exists(Saves("NoWorld")));
			Assert.False(Directory.Exists(Saves("Unfinished")));
		}

		/// <summary>J5: loading a saved world puts back its mode and seed, the blocks changed before
		/// saving, the player where they stood, turned and looking as they were, the hotbar and its
		/// selected slot, and the time of day.</summary>
		[Fact]
		public void Load_RestoresChangedBlocksPlayerAndTime()
		{
			var game = StartWorld(false, 3, name: "Load");
			Run("move 0 -1 15");
			Run("look 0 -20");
			var before = Blocks(game);
			Run("touch 640 360");
			Commands.Step(20);
			Run("click Item2");
			Run("look 0 10");
			Run("touch 640 360");
			Commands.Step(20);
			var after = Blocks(game);
			Assert.True(Changed(before, after) >= 2, "no block was dug and placed");
			var position = game.playerTransform.position;
			Quaternion turn = game.playerTransform.rotation, look = game.handPicker.transform.rotation;
			float seconds = game.dayController.seconds;
			int seed = game.world.Seed, dayCount = game.dayController.dayCount;
			string hotbar = Hotbar();
			Run("click ButtonPause");
			Run("click ButtonMainMenu");
			Restart();

			Run("click ButtonLoadWorld_Load");
			game = WaitForWorld();
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			Assert.Equal(CCraftingDead.EGameMode.CreativeMode, game.gameMode);
			Assert.Equal(6, game.world.version);
			Assert.Equal(seed, game.world.Seed);
			Assert.True(Vector3.Distance(position, game.playerTransform.position) < 0.1f, "player at " + game.playerTransform.position + ", saved " + position);
			Assert.True(Vector3.Angle(turn * Vector3.forward, game.playerTransform.forward) < 0.1f && Vector3.Angle(look * Vector3.forward, game.handPicker.transform.forward) < 0.1f);
			Assert.Equal(hotbar, Hotbar());
			Assert.Equal(0, Changed(after, Blocks(game)));
			Assert.InRange(game.dayController.seconds, seconds, seconds + 1);
			Assert.True(game.dayController.isDay);
			Assert.Equal(dayCount, game.dayController.dayCount);

			// The pause menu's list of saves is as high the second time it opens.
			Run("click ButtonPause");
			Run("click ButtonLoadGame");
			var list = UnityEngine.Object.FindObjectOfType<CUILoadingBlockMenu>().containerTransform;
			float height = list.sizeDelta.y;
			Run("click ButtonBack");
			Run("click ButtonLoadGame");
			Assert.Equal(height, list.sizeDelta.y);
		}

		/// <summary>J6: renaming from the pause menu moves the folder; chunks made before the rename
		/// save into the new one and leaving writes the world there.</summary>
		[Fact]
		public void Rename_MovesFolder_SavingGoesOnUnderNewName()
		{
			var game = StartWorld(false, 3, name: "Before");
			Run("click ButtonPause");
			Run("click ButtonRename");
			Assert.Contains("input InputWorldName \"Before\"", Run("screen"));
			Run("type InputWorldName After");
			Run("click ButtonRename");
			Assert.False(Directory.Exists(Saves("Before")));
			Assert.True(File.Exists(Saves("After", "ok")));
			Assert.Equal("After", game.world.worldName);

			Run("click ButtonBackToGame");
			Run("look 0 -20");
			var before = Blocks(game);
			Run("touch 640 360");
			Commands.Step(20);
			var dug = before.Keys.Single(p => before[p] != EBlockType.None && game.world.GetBlock(p) == null);
			var chunk = CWorld.GetClosestChunkPosition(dug);
			var local = new CPosition3(dug.x - chunk.x, dug.y - chunk.y, dug.z - chunk.z);
			Assert.True(Poll(() =>
			{
				var saved = CCraftingDead.Instance.storage.LoadChunkFromDisk(chunk);
				return saved != null && !saved.k.Contains(local);
			}), "the dug block's chunk was not saved under the new name");

			Run("click ButtonPause");
			Run("click ButtonMainMenu");
			Assert.True(Poll(() => File.Exists(Saves("After", "world")) && File.Exists(Saves("After", "player"))));
			Assert.False(Directory.Exists(Saves("Before")));

			// A chunk save still queued at a rename goes into the renamed world when that is loaded
			// again before the save writer reaches it.
			Restart();
			using (var writer = new System.Threading.ManualResetEventSlim())
			{
				Run("click ButtonLoadWorld_After");
				game = WaitForWorld();
				CCraftingDead.Instance.threadManager.InvokeAsync(_ => writer.Wait(10000), null);
				Run("touch 640 360");
				Commands.Step(20);
				Run("click ButtonPause");
				Run("click ButtonRename");
				Run("type InputWorldName Again");
				Run("click ButtonRename");
				Run("click ButtonMainMenu");
				Run("click ButtonLoadWorld_Again");
				Commands.Step(2);
				writer.Set();
				WaitForWorld();
				writer.Reset();
				CCraftingDead.Instance.threadManager.InvokeAsync(_ => writer.Set(), null);
				Assert.True(writer.Wait(10000), "the save writer did not finish");
			}
			Assert.DoesNotContain("DirectoryNotFoundException", console.ToString());
		}

		/// <summary>J8: the sliders store render distance (x10) and sensitivity in prefs, which the next
		/// start shows and the game applies: view distance, chunk visibility, look sensitivity; in game
		/// a change applies at once.</summary>
		[Fact]
		public void Options_StoredInPrefs_SurviveRestart_AppliedInGame()
		{
			StartHost(3, 3);
			Run("click ButtonOptions");
			Run("slide SliderSensitivity 70");
			Run("click ButtonBack");
			Assert.Equal(30f, PlayerPrefs.GetFloat("renderDistance", 0));
			Assert.Equal(70f, PlayerPrefs.GetFloat("sensitivity", 0));

			Restart();
			Run("click ButtonOptions");
			string options = Run("screen");
			Assert.Contains("slider SliderRenderDistance 3 ", options);
			Assert.Contains("slider SliderSensitivity 70 ", options);
			Run("click ButtonBack");
			var game = NewWorld(false, "Options");
			var camera = Kit.Get<Camera>(game, "playeraCamera3D");
			var look = game.firstPersonController.m_MouseLook;
			Assert.Equal(30f, camera.farClipPlane);
			Assert.Equal(1, game.levelGenerator.chunksVisibility);
			Assert.Equal(115f, look.XSensitivity);
			Assert.Equal(86.25f, look.YSensitivity);

			Run("click ButtonPause");
			Run("click ButtonOptions");
			Run("slide SliderRenderDistance 4");
			Run("slide SliderSensitivity 20");
			Run("click ButtonBack");
			Run("click ButtonBackToGame");
			Assert.Equal(40f, camera.farClipPlane);
			Assert.Equal(2, game.levelGenerator.chunksVisibility);
			Assert.Equal(40f, look.XSensitivity);
			Assert.Equal(40f, PlayerPrefs.GetFloat("renderDistance", 0));
			Assert.True(WaitFor(() => game.world.GetChunkByChunkPosition(new CPosition3(20, 0, 20)) != null, 600), "the wider ring was not brought in");
		}

		/// <summary>J28, J29: survival opens the first-start help, which keeps the game paused until OK;
		/// the pause menu stops game time, the day and autosave until Back; the help shows once a
		/// session.</summary>
		[Fact]
		public void PauseMenuAndFirstStartHelp_PauseAndResume_HelpOnce()
		{
			StartHost(3);
			Run("click ButtonCreateNewWorld");
			Run("type InputWorldName Help");
			Run("toggle ToggleSurvival on");
			Run("click ButtonNewGame");
			var game = WaitForWorld();
			Assert.Equal("FirstStartHelp", game.inGameManager.GetActualMenu());
			AssertHalted(game);
			Run("click ButtonOK");
			Assert.False(game.paused);
			AssertRuns(game);

			Run("click ButtonPause");
			Assert.Equal("PausaMenu", game.inGameManager.GetActualMenu());
			AssertHalted(game);
			Run("click ButtonBackToGame");
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			AssertRuns(game);

			Run("click ButtonPause");
			Run("click ButtonMainMenu");
			Run("click ButtonCreateNewWorld");
			Run("type InputWorldName Help2");
			Run("toggle ToggleSurvival on");
			Run("click ButtonNewGame");
			game = WaitForWorld();
			Assert.Equal(CCraftingDead.EGameMode.SurvivalMode, game.gameMode);
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			Assert.False(game.paused);
		}

		/// <summary>J11: time passes and the HUD shows it; at 21:00 night begins with its banner, the
		/// midnight wrap is still the same night, and at 07:00 the day count goes up and the new day is
		/// reported.</summary>
		[Fact]
		public void DayAndNight_TimeText_NightBanner_NewDayAfterWrap()
		{
			var game = StartWorld(false, 3, name: "Days");
			var day = game.dayController;
			var text = Kit.Get<Text>(day, "uiText");
			Assert.True(WaitFor(() => text.text.EndsWith("Day 1"), 30), "no time shown: " + text.text);
			string morning = text.text;
			Commands.Step(30);
			Assert.NotEqual(morning, text.text);
			Assert.StartsWith("07:", text.text);

			// A world saved just before 21:00, as loading one sets it.
			float total = day.totalSeconds;
			day.Init(total * 21 / 24 - 0.5f, true, 1);
			Assert.True(WaitFor(() => !day.isDay, 30), "night did not begin");
			Assert.True(Kit.Get<CFadeImageComponent>(day, "nightBeginsFadeComponent").gameObject.activeInHierarchy);
			Assert.Contains("Night started", console.ToString());
			Assert.True(WaitFor(() => text.text.EndsWith("Night 1"), 30), text.text);
			// A night beginning again while the banner fades out shows it for its 3 s again.
			Commands.Step(100);
			day.Init(total * 21 / 24 - 0.5f, true, 1);
			Commands.Step(90);
			Assert.True(Kit.Get<CFadeImageComponent>(day, "nightBeginsFadeComponent").gameObject.activeSelf);

			day.Init(total - 0.5f, false, 1);
			Commands.Step(30);
			Assert.True(day.seconds < 1f);
			Assert.False(day.isDay);
			Assert.Equal(1, day.dayCount);

			day.Init(total * 7 / 24 - 0.5f, false, 1);
			Assert.True(WaitFor(() => day.isDay, 30), "day did not begin");
			Assert.Equal(2, day.dayCount);
			Assert.Contains("GA event: DayController / NewDay / 2", console.ToString());
			Assert.True(WaitFor(() => text.text.EndsWith("Day 2"), 30), text.text);
		}

		/// <summary>J31: the autosave writes the world, player and NPC files once its timer has run down
		/// in unpaused time; a pause halts it.</summary>
		[Fact]
		public void Autosave_WritesWorldPlayerNpcsOnTimer_PauseHaltsIt()
		{
			var game = StartWorld(false, 3, name: "Auto");
			var autosave = Kit.Get<CAutosaveController>(game, "autosaveController");
			float timer = Kit.Get<float>(autosave, "autoSaveTimer");
			int frames = Mathf.CeilToInt(timer * 30);

			Run("click ButtonPause");
			Commands.Step(frames + 10);
			Run("click ButtonBackToGame");
			Commands.Step(frames - 30);
			Assert.False(File.Exists(Saves("Auto", "world")), "saved before the timer ran down");
			// The ad break that comes every 60 s pauses the game for a few seconds too. The save starts
			// in game time; the files are written on the save writer thread, in real time.
			Assert.True(WaitFor(() => Kit.Get<object>(autosave, "savingState").ToString() != "Waiting", 200), "no autosave");
			Commands.Step(3);
			Assert.True(Poll(() => File.Exists(Saves("Auto", "world"))), "no world autosave");
			Assert.True(Poll(() => File.Exists(Saves("Auto", "player")) && File.Exists(Saves("Auto", "NPC"))), "no player or NPC autosave");
		}

		// ------------------------------------------------------------------ helpers

		/// <summary>A world folder an earlier session left, finished (ok) and last saved at a time.</summary>
		static void OldWorld(string folder, DateTime saved)
		{
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "ok"), "");
			File.WriteAllText(Path.Combine(folder, "world"), "{}");
			File.SetLastWriteTime(Path.Combine(folder, "world"), saved);
		}

		/// <summary>The blocks within reach (9) of the player.</summary>
		static Dictionary<CPosition3, EBlockType> Blocks(CInGameController game)
		{
			var result = new Dictionary<CPosition3, EBlockType>();
			var p = (CPosition3)game.playerTransform.position;
			for (int x = -9; x <= 9; x++)
				for (int y = -9; y <= 9; y++)
					for (int z = -9; z <= 9; z++)
					{
						var at = new CPosition3(p.x + x, p.y + y, p.z + z);
						var block = game.world.GetBlock(at);
						result[at] = block == null ? EBlockType.None : block.type;
					}
			return result;
		}

		/// <summary>The hotbar as the screen shows it: each slot's item and count, the selected one in brackets.</summary>
		static string Hotbar()
		{
			return Run("screen").Split('\n').Single(line => line.StartsWith("hotbar:"));
		}

		static int Changed(Dictionary<CPosition3, EBlockType> a, Dictionary<CPosition3, EBlockType> b)
		{
			return a.Count(kv => b.ContainsKey(kv.Key) && b[kv.Key] != kv.Value);
		}

		static void AssertHalted(CInGameController game)
		{
			Assert.True(game.paused);
			float time = game.gameTime, seconds = game.dayController.seconds;
			Commands.Step(30);
			Assert.Equal(time, game.gameTime);
			Assert.Equal(seconds, game.dayController.seconds);
		}

		static void AssertRuns(CInGameController game)
		{
			float time = game.gameTime, seconds = game.dayController.seconds;
			Commands.Step(30);
			Assert.Equal(time + 1f, game.gameTime, 2);
			Assert.Equal(seconds + 1f, game.dayController.seconds, 2);
		}
	}
}
