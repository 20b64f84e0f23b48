using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.Json;
using CraftingDead;
using SolvoTix;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Save records written and read back through CStorage's own JSON path: the job queued on the
	/// thread controller writes JsonUtility.ToJson, and CStorage reads the file back with
	/// JsonUtility.FromJson, for the world, the player and a chunk.
	/// </summary>
	[Collection("Engine")]
	public class SaveRecordTests : GameDriver
	{
		private const string C_WORLD_NAME = "RoundTrip";

		private readonly CThreadController threadController;
		private readonly CStorage storage;

		public SaveRecordTests()
			: base("save-record")
		{
			Directory.CreateDirectory(data);
			Application.persistentDataPath = data;

			// As CCraftingDead.Init builds them.
			threadController = new GameObject("Threads").AddComponent<CThreadController>().StartAsyncThread();
			storage = new CStorage(threadController);
			storage.SetWorldName(C_WORLD_NAME);
			storage.CreateWorldFolder(C_WORLD_NAME);
		}

		public override void Dispose()
		{
			// Destroying the controller finishes the queued writes and stops its thread.
			Engine.Reset();
			base.Dispose();
		}

		[Fact]
		public void WorldRecordSurvivesSaveAndLoad()
		{
			var world = new CSerializedWorld().Init();
			world.gameMode = CCraftingDead.EGameMode.CreativeMode;
			world.seed = 1234;
			world.mapSize = new CPosition3(128, 64, 128);
			world.map2D.Add(new CPosition2(0, 0));
			world.map2D.Add(new CPosition2(-1, 2));
			world.map2D_chunkBitArray.Add(1UL);
			world.map2D_chunkBitArray.Add(0x8000000000000003UL);
			world.doors_k.Add(new CPosition3(3, 11, -4));
			world.doors_v.Add(true);
			world.seconds = 95.5f;
			world.isDay = false;
			world.dayCount = 3;
			var chest = new CSerializedChest();
			chest.items = new List<ChestItem> { new ChestItem(EBlockType.Torch, 8), new ChestItem(EBlockType.IronPickAxe, 1) };
			chest.position = new Vector3(5f, 12f, -7f);
			world.serializedChests.chests.Add(chest);

			string file = WorldFolder() + "world";
			Save(file, world);
			var loaded = Load<CSerializedWorld>(file);

			Assert.Equal(6, loaded.version);
			Assert.Equal(CCraftingDead.EGameMode.CreativeMode, loaded.gameMode);
			Assert.Equal(1234, loaded.seed);
			Assert.Equal(new CPosition3(128, 64, 128), loaded.mapSize);
			Assert.Equal(new[] { new CPosition2(0, 0), new CPosition2(-1, 2) }, loaded.map2D);
			Assert.Equal(new[] { 1UL, 0x8000000000000003UL }, loaded.map2D_chunkBitArray);
			Assert.Equal(new[] { new CPosition3(3, 11, -4) }, loaded.doors_k);
			Assert.Equal(new[] { true }, loaded.doors_v);
			Assert.Equal(95.5f, loaded.seconds);
			Assert.False(loaded.isDay);
			Assert.Equal(3, loaded.dayCount);
			Assert.Single(loaded.serializedChests.chests);
			var loadedChest = loaded.serializedChests.chests[0];
			Assert.Equal(new Vector3(5f, 12f, -7f), loadedChest.position);
			Assert.Equal(2, loadedChest.items.Count);
			Assert.Equal(EBlockType.Torch, loadedChest.items[0].type);
			Assert.Equal(8, loadedChest.items[0].amount);
			Assert.Equal(EBlockType.IronPickAxe, loadedChest.items[1].type);
			Assert.Equal(1, loadedChest.items[1].amount);
		}

		[Fact]
		public void PlayerRecordSurvivesSaveAndLoad()
		{
			var player = new CSerializedPlayer().Init();
			Assert.Equal(CConfigGame.Player.C_BOTTOM_BAR_ITEM_COUNT, player.bottomBarItems.Length);
			player.position = new Vector3(1.5f, 22f, -3.25f);
			player.rotation = Quaternion.Euler(0f, 90f, 0f);
			player.cameraRotation = Quaternion.Euler(30f, 90f, 0f);
			player.health = 73;
			player.armor = 20;
			player.inventoryItemsKeys.Add(EBlockType.Sand);
			player.inventoryItemsValues.Add(new SInventoryItem(60) { inBottomBar = true });
			player.inventoryItemsKeys.Add(EBlockType.StoneKnife);
			player.inventoryItemsValues.Add(new SInventoryItem(1));
			player.bottomBarItems[0] = EBlockType.Sand;
			player.bottomBarItems[4] = EBlockType.Torch;
			player.bottomBarItemSelected = 4;

			string file = WorldFolder() + "player";
			Save(file, player);
			var loaded = Load<CSerializedPlayer>(file);

			Assert.Equal(player.position, loaded.position);
			Assert.Equal(player.rotation, loaded.rotation);
			Assert.Equal(player.cameraRotation, loaded.cameraRotation);
			Assert.Equal(73, loaded.health);
			Assert.Equal(20, loaded.armor);
			Assert.Equal(new[] { EBlockType.Sand, EBlockType.StoneKnife }, loaded.inventoryItemsKeys);
			Assert.Equal(2, loaded.inventoryItemsValues.Count);
			Assert.True(loaded.inventoryItemsValues[0].inBottomBar);
			Assert.Equal(60, loaded.inventoryItemsValues[0].amount);
			Assert.False(loaded.inventoryItemsValues[1].inBottomBar);
			Assert.Equal(1, loaded.inventoryItemsValues[1].amount);
			Assert.Equal(new[] { EBlockType.Sand, EBlockType.None, EBlockType.None, EBlockType.None, EBlockType.Torch }, loaded.bottomBarItems);
			Assert.Equal(4, loaded.bottomBarItemSelected);
		}

		[Fact]
		public void ChunkRecordSurvivesSaveAndLoad()
		{
			var chunkPosition = new CPosition3(-10, 20, 30);
			var keys = new List<CPosition3> { new CPosition3(0, 0, 0), new CPosition3(9, 4, 2) };
			var values = new List<SBlockInfo>
			{
				new SBlockInfo(EBlockType.Grass, EDirection.Front, EDirection.Up, ERotation.R0, ERotation.R0, 0),
				new SBlockInfo(EBlockType.StairStone, EDirection.Left, EDirection.Back, ERotation.R90, ERotation.R180, 17)
			};
			var chunk = new CSerializedChunk(keys, values, true);

			// The name CChunk.Init gives a chunk's save file; LoadChunkFromDisk reads the same one.
			Save(WorldFolder() + "chunk_-10,20,30", chunk);
			var loaded = storage.LoadChunkFromDisk(chunkPosition);

			Assert.NotNull(loaded);
			Assert.True(loaded.p);
			Assert.Equal(keys, loaded.k);
			Assert.Equal(2, loaded.v.Count);
			Assert.Equal(EBlockType.Grass, loaded.v[0].t);
			Assert.Equal(EDirection.Front, loaded.v[0].f);
			Assert.Equal(EDirection.Up, loaded.v[0].y);
			Assert.Equal(EBlockType.StairStone, loaded.v[1].t);
			Assert.Equal(EDirection.Left, loaded.v[1].f);
			Assert.Equal(EDirection.Back, loaded.v[1].y);
			Assert.Equal(ERotation.R90, loaded.v[1].x);
			Assert.Equal(ERotation.R180, loaded.v[1].z);
			Assert.Equal(17, loaded.v[1].h);
		}

		private string WorldFolder()
		{
			return storage.actualWorldFolderName;
		}

		/// <summary>
		/// CStorage.SaveJsonData, the write SaveWorld, SavePlayer, SaveNPCs and SaveChunk all end
		/// in; then waits until the queued job has written the whole file.
		/// </summary>
		private void Save(string pFile, JsonSerializableBase pData)
		{
			Invoke("SaveJsonData", null, pFile, pData);
			WaitForCompleteJson(pFile);
		}

		/// <summary>
		/// CStorage.LoadJsonData, the read LoadWorld and LoadPlayer use.
		/// </summary>
		private T Load<T>(string pFile) where T : JsonSerializableBase
		{
			var loaded = (T)Invoke("LoadJsonData", typeof(T), pFile);
			Assert.NotNull(loaded);
			return loaded;
		}

		private object Invoke(string pMethod, Type pGenericArgument, params object[] pArgs)
		{
			MethodInfo method = typeof(CStorage).GetMethod(pMethod, BindingFlags.Instance | BindingFlags.NonPublic);
			Assert.NotNull(method);
			if (pGenericArgument != null)
				method = method.MakeGenericMethod(pGenericArgument);
			return method.Invoke(storage, pArgs);
		}

		private static void WaitForCompleteJson(string pFile)
		{
			var watch = Stopwatch.StartNew();
			while (watch.Elapsed < TimeSpan.FromSeconds(10))
			{
				if (File.Exists(pFile))
				{
					try
					{
						using (var stream = new FileStream(pFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
						using (var reader = new StreamReader(stream))
						using (JsonDocument.Parse(reader.ReadToEnd()))
						{
							return;
						}
					}
					catch (JsonException)
					{
						// Still being written.
					}
					catch (IOException)
					{
					}
				}
				System.Threading.Thread.Sleep(5);
			}
			throw new TimeoutException("The save job did not write " + pFile);
		}
	}
}
