using System;
using System.IO;
using System.Threading;
using CraftingDead;
using Host;
using SolvoTix;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The POI and map editors (J32) and the map loader scene (J33), played from the host's own scenes
	/// and typed commands. The editor modes are reached as a studio tester reaches them: a world file
	/// saved in the POI editor mode put in the saves folder, and the map build (the MainGameCS scene
	/// started first), whose start installs the shipped map. POIs are written under
	/// Application.dataPath, here a temporary copy of Assets/.
	/// </summary>
	[Collection("Engine")]
	public class EditorJobsTests : GameDriver
	{
		public EditorJobsTests()
			: base("editor")
		{
		}

		// ------------------------------------------------------------------ the jobs

		/// <summary>J32, POI editor: a world saved in the POI editor mode, loaded from the main menu; the
		/// editor menu stamps a shipped POI, saves the blocks above the ground as a new POI file and
		/// loads that one back. The save dialog's create-new needs a name, a listed POI fills it in,
		/// and No closes the dialog.</summary>
		[Fact]
		public void PoiEditor_StampsAPoi_SavesTheBlocksAsAPoi_AndLoadsItBack()
		{
			string assets = CopyAssets();
			PlaceWorld(Path.Combine(data, "Saves", "P"), CCraftingDead.EGameMode.EditorPoi, new CPosition3(30, 1, 30));
			StartHost(Scenes.MainMenu);
			Application.dataPath = assets;
			Run("click ButtonOptions");
			Run("slide SliderRenderDistance 2");
			Run("click ButtonBack");
			Run("click ButtonLoadWorld_P");
			var game = WaitForGame();
			Assert.Equal(CCraftingDead.EGameMode.EditorPoi, game.gameMode);

			// A hole in the floor beside the origin, in another chunk, gets its bedrock back when a POI loads.
			var hole = new CPosition3(-1, 0, -1);
			game.world.RemoveBlock(hole, ESource.PlayerOrNPC);
			Run("click ButtonPause");
			Assert.Equal("EditorMenu", game.inGameManager.GetActualMenu());
			Run("click ButtonLoadEditor");
			Run("click ButtonLoadWorldPoi_MiniWood");
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			Assert.Equal(EBlockType.DarkMaterial, game.world.GetBlock(hole)?.type);
			var top = new CPosition3(0, 1, 0);
			Assert.Equal(EBlockType.PlankWood, game.world.GetBlock(top).type);
			Assert.Null(game.world.GetBlock(new CPosition3(0, 2, 0)));
			Assert.Equal(0, game.world.GetHighestBlock(5, 5));

			Run("click ButtonPause");
			Run("click ButtonSaveEditor");
			Run("click ButtonCreateNew");
			Assert.Equal("SaveEditorMenu", game.inGameManager.GetActualMenu());
			Run("slide SaveEditorMenu/Scrollbar 1");
			var saves = UnityEngine.Object.FindObjectOfType<CUISaveWorldPoiMenu>().containerTransform;
			foreach (Transform button in saves)
				Assert.InRange(button.localPosition.y + saves.anchoredPosition.y, -240f, 240f);
			Run("click ButtonSavePOI_MiniWood");
			Assert.Equal("ConfirmationDialogMenu", game.inGameManager.GetActualMenu());
			Run("click ButtonDeny");
			Assert.Equal("SaveEditorMenu", game.inGameManager.GetActualMenu());
			Assert.Contains("input InputPoiName \"MiniWood\"", Run("screen"));
			Run("type InputPoiName WoodCopy");
			Run("click ButtonCreateNew");
			Run("click ButtonConfirm");
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			Drain();
			string file = Path.Combine(assets, "Resources", "POIData", "WoodCopy.txt");
			Assert.True(File.Exists(file));
			// The ground layer (world y = 0) is left out: the stamped plank above it is the POI.
			var poi = JsonUtility.FromJson<CSerializedPoi>(File.ReadAllText(file));
			Assert.Equal(new[] { top, top, top }, poi._k);
			Assert.Equal(EBlockType.PlankWood, poi._v[2].t);

			game.world.RemoveBlock(top, ESource.PlayerOrNPC);
			Assert.Null(game.world.GetBlock(top));
			Run("click ButtonPause");
			Run("click ButtonLoadEditor");
			// Scrolled to the end, the third row of the five POIs lies inside the 480-high list.
			Run("slide LoadEditorMenu/Scrollbar 1");
			var list = UnityEngine.Object.FindObjectOfType<CUILoadWorldPoiMenu>().containerTransform;
			foreach (Transform button in list)
				Assert.InRange(button.localPosition.y + list.anchoredPosition.y, -240f, 240f);
			Run("click ButtonLoadWorldPoi_WoodCopy");
			Assert.Equal(EBlockType.PlankWood, game.world.GetBlock(top).type);
		}

		/// <summary>J32, map editor (the MainGameCS scene): the pause menu saves the map, world, player and
		/// chunks together under Maps/&lt;name&gt;/, replacing an older map of that name but not a saved
		/// world of that name; loading it from the list brings its blocks back, shown and solid, with
		/// their turn, and an open door.</summary>
		[Fact]
		public void MapEditor_SavesTheMapUnderTheMapsFolder_AndLoadsItBack()
		{
			string save = Path.Combine(data, "Saves", "M1"), map = Path.Combine(data, "Maps", "M1");
			Directory.CreateDirectory(save);
			File.WriteAllText(Path.Combine(save, "keep"), "");
			Directory.CreateDirectory(map);
			File.WriteAllText(Path.Combine(map, "stale"), "");
			StartHost(Scenes.MainGameCS);
			var game = WaitForGame();
			var brick = new CPosition3(3, 2, 4);
			var stair = new CPosition3(4, 2, 4);
			var door = new CPosition3(-3, 2, 4);
			Assert.NotNull(game.world.CreateBlock(EBlockType.GreyBrick, brick, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC));
			Assert.NotNull(game.world.CreateBlock(EBlockType.StairStone, stair, new SDirectionInfo(EDirection.Left, EDirection.Back, ERotation.R90, ERotation.R180), ESource.PlayerOrNPC));
			Assert.NotNull(game.world.CreateBlock(EBlockType.Door01, door, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC));
			game.world.InverseDoorOpen(door);

			Run("click ButtonPause");
			Assert.Equal("PausaMenu", game.inGameManager.GetActualMenu());
			Run("click ButtonSaveEditor");
			Run("type InputPoiName M1");
			Run("click ButtonCreateNew");
			Run("click ButtonConfirm");
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			Drain();
			foreach (var f in new[] { "world", "player", "ok", "chunk_0,0,0" })
				Assert.True(File.Exists(Path.Combine(map, f)), f);
			Assert.False(File.Exists(Path.Combine(map, "stale")));
			Assert.True(File.Exists(Path.Combine(save, "keep")));
			Assert.False(File.Exists(Path.Combine(save, "world")));

			// Built after the save (the map editor keeps new blocks only when the map is saved): gone on load.
			var later = new CPosition3(6, 2, 6);
			Assert.NotNull(game.world.CreateBlock(EBlockType.RedBrick, later, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC));
			Run("click ButtonPause");
			Run("click ButtonLoadEditor");
			Run("click ButtonLoadWorldPoi_M1");
			Assert.Equal("M1", game.world.worldName);
			Assert.Null(game.world.GetBlock(later));
			Assert.Equal(EBlockType.GreyBrick, game.world.GetBlock(brick).type);
			Assert.Equal(EBlockType.StairStone, game.world.GetBlock(stair).type);
			// The texture direction is the drawing's scratch (the last face drawn); the turn is kept.
			var directions = game.world.GetBlock(stair).directions;
			Assert.Equal(new[] { "Left", "R90", "R180" }, new[] { directions.blockDirection.ToString(), directions.blockRotationX.ToString(), directions.blockRotationZ.ToString() });
			Assert.True(game.world.IsDoorOpen(door));
			Assert.True(game.world.GetChunkByWorldPosition(brick).gameObject.activeInHierarchy);
			Commands.Step(30);
			Assert.InRange(game.playerTransform.position.y, 2f, 3f);
		}

		/// <summary>J33: the map build on a fresh data folder. Its start puts the shipped map into Maps/; the
		/// map loader sets the map editor mode and reloads the scene, and that map loads with the editor's
		/// hotbar. The build's settings make the plain: sand of the map's size, with the editor helpers and
		/// the borders. The editors never autosave: 90 s of play write nothing under Saves/.</summary>
		[Fact]
		public void MapLoader_LoadsTheShippedMap_AsASandPlainWithHelpers_AndNeverAutosaves()
		{
			StartHost(Scenes.MainGameCS);
			var game = WaitForGame();
			Assert.True(File.Exists(Path.Combine(data, "Maps", "player")));
			Assert.True(CCraftingDead.Instance.wasLoadingMapSet);
			Assert.Equal(CCraftingDead.EGameMode.EditorMap, game.gameMode);
			Assert.True(game.world.EditorLoadMap);
			Assert.Equal("", game.world.worldName);
			Assert.Equal(new CPosition3(20, 2, 20), game.world.EditorMapSize);
			Assert.Equal(EBlockType.Sand, game.world.EditorInsideBlock);
			Assert.Equal(EBlockType.Sand, game.world.GetBlock(new CPosition3(-20, 1, 20)).type);
			Assert.Equal(EBlockType.Sand, game.world.GetBlock(new CPosition3(20, 0, -20)).type);
			Assert.Equal(-1, game.world.GetHighestBlock(21, 0));
			var helpers = Kit.Get<GameObject>(game.levelGenerator, "editorHelpers");
			Assert.True(helpers.activeSelf);
			Assert.Equal(new Vector3(0, 1, 0), helpers.transform.position);
			Assert.Equal(new Vector3(4.1f, 1, 4.1f), Kit.Get<GameObject>(game.levelGenerator, "worldBorders").transform.localScale);
			Assert.Contains("hotbar: 1:[StonePickAxe] 2:GreyBrick 3:PlankBigOak 4:RedBrick 5:Stones", Run("screen"));

			Run("wait 2700");
			Assert.False(game.paused);
			Assert.False(Directory.Exists(Path.Combine(data, "Saves")));
			Assert.DoesNotContain("Exception", console.ToString());
		}

		// ------------------------------------------------------------------ helpers

		/// <summary>The game scene played until its loading screen is gone.</summary>
		static CInGameController WaitForGame()
		{
			Assert.True(WaitFor(() => !CInGameController.IsNull && CInGameController.Instance.levelGenerator != null &&
				!Kit.Get<CUILoadingScreen>(CInGameController.Instance, "loadingScreen").gameObject.activeSelf, 600), "the world was not loaded");
			Commands.Step(2);
			var game = CInGameController.Instance;
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			return game;
		}

		/// <summary>A copy of Assets/ for the POI files the editor writes.</summary>
		string CopyAssets()
		{
			string source = Program.FindAssets(), target = Path.Combine(data, "Assets");
			foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(target, Path.GetRelativePath(source, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			return target;
		}

		/// <summary>A world file in the given mode (with its ok marker), as the game writes it.</summary>
		static void PlaceWorld(string folder, CCraftingDead.EGameMode mode, CPosition3 size)
		{
			Directory.CreateDirectory(folder);
			var world = new CSerializedWorld().Init();
			world.gameMode = mode;
			world.seed = 512;
			world.mapSize = size;
			world.isDay = true;
			world.dayCount = 1;
			File.WriteAllText(Path.Combine(folder, "world"), JsonUtility.ToJson(world));
			File.WriteAllText(Path.Combine(folder, "ok"), "");
			PlacePlayer(folder);
		}

		/// <summary>A player file as the game writes it: above the origin, full health, empty hands.</summary>
		static void PlacePlayer(string folder)
		{
			Directory.CreateDirectory(folder);
			var player = new CSerializedPlayer().Init();
			player.position = new Vector3(0, 3, 2);
			player.rotation = Quaternion.identity;
			player.cameraRotation = Quaternion.identity;
			player.health = 100;
			File.WriteAllText(Path.Combine(folder, "player"), JsonUtility.ToJson(player));
		}

		/// <summary>Waits until the save writer has run every job queued so far.</summary>
		static void Drain()
		{
			using (var done = new ManualResetEventSlim())
			{
				CCraftingDead.Instance.threadManager.InvokeAsync(_ => done.Set(), null);
				Assert.True(done.Wait(10000), "the save writer did not finish");
			}
		}
	}
}
