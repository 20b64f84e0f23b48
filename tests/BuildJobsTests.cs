using System;
using CraftingDead;
using Host;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Moving, digging, building and using blocks, and the fast build (jobs J12-J18, J34), played
	/// from the host's own scenes and typed commands; plus the damage rules digging rests on.
	/// Each job gets a small arena next to the player: a stone floor one cell ahead of him with
	/// the air above it cleared, so the cells a tap aims at are known.
	/// </summary>
	[Collection("Engine")]
	public class BuildJobsTests : GameDriver
	{
		public BuildJobsTests()
			: base("build")
		{
		}

		// ------------------------------------------------------------------ the jobs

		/// <summary>J12: the player stands on the terrain, walks, turns and pitches the view by a drag
		/// (clamped at straight down), jumps and lands, is stopped by a wall and jumps a one-block
		/// step by himself.</summary>
		[Fact]
		public void Walk_Look_Jump_Wall_AutoJump()
		{
			var game = StartWorld(true, 5);
			var player = game.playerTransform;
			var camera = Camera.main.transform;
			CPosition3 c = Arena(game, 6);
			float ground = c.y - 0.5f + 0.925f;
			Assert.InRange(player.position.y, ground - 0.01f, ground + 0.05f);

			// A drag of 60 px turns by 60 / 10 x XSensitivity / (1280 / 100) degrees.
			var look = game.firstPersonController.m_MouseLook;
			Run("look 60 0");
			Assert.Equal(6f * look.XSensitivity / 12f, player.eulerAngles.y, 1);
			Run("look -60 0");
			Assert.True(player.eulerAngles.y < 0.5f || player.eulerAngles.y > 359.5f, "yaw " + player.eulerAngles.y);
			for (int i = 0; i < 10; i++)
				Run("look 0 -20");
			Assert.Equal(90f, camera.localEulerAngles.x, 1);
			Assert.True(Vector3.Dot(camera.forward, Vector3.down) > 0.999f, "looking straight down sees " + camera.forward);
			Pitch(45f);

			// A 2-high wall across the floor 3 cells ahead stops the walk; jumping goes up and lands.
			for (int x = c.x - 1; x <= c.x + 1; x++)
				for (int y = c.y; y <= c.y + 1; y++)
					Place(game, EBlockType.Stones, x, y, c.z + 3);
			Run("move 0 1 30");
			Assert.InRange(player.position.z, c.z + 2.5f - 0.45f, c.z + 2.5f - 0.38f);
			Assert.InRange(player.position.y, ground - 0.01f, ground + 0.05f);
			Run("key Space");
			Run("wait 4");
			Assert.True(player.position.y > ground + 0.8f, "no jump: " + player.position.y);
			Run("wait 30");
			Assert.InRange(player.position.y, ground - 0.01f, ground + 0.05f);

			// With the top row gone, the wall is a step up onto a platform that the player jumps by himself.
			for (int x = c.x - 1; x <= c.x + 1; x++)
			{
				game.world.RemoveBlock(new CPosition3(x, c.y + 1, c.z + 3), ESource.PlayerOrNPC);
				for (int z = c.z + 4; z <= c.z + 6; z++)
					Place(game, EBlockType.Stones, x, c.y, z);
			}
			Run("move 0 1 12");
			Run("wait 40");
			Assert.True(player.position.z > c.z + 3f, "stuck at the step: " + player.position);
			Assert.InRange(player.position.y, ground + 0.99f, ground + 1.05f);
		}

		/// <summary>J12: inside a ladder's cell and pushing against the wall behind it, the player
		/// climbs at the speed the pitch gives, without gravity, and stays there when he lets go.</summary>
		[Fact]
		public void Ladder_ClimbsByPitch_AndHolds()
		{
			var game = StartWorld(true, 5);
			var player = game.playerTransform;
			CPosition3 c = Arena(game, 2);
			for (int y = c.y; y < c.y + 6; y++)
			{
				Place(game, EBlockType.Stones, c.x, y, c.z + 2);
				Place(game, EBlockType.WoodLadder, c.x, y, c.z + 1);
			}
			Pitch(-30f);
			Assert.Equal(330f, Camera.main.transform.localEulerAngles.x, 1);
			float start = player.position.y;
			Run("move 0 1 30");
			// Up at 30 / 90 x 5 = 1.67 a second, once he is in the ladder's cell.
			Assert.True(player.position.y > start + 1f, "did not climb: " + player.position);
			Assert.True(player.position.z < c.z + 1.2f, "walked into the wall: " + player.position);
			float top = player.position.y;
			Run("wait 30");
			Assert.InRange(player.position.y, top - 0.01f, top + 0.2f);
		}

		/// <summary>J12: with the debug config's fly mode (the only switch the code has for it), the
		/// player has no gravity, rises by the pitch while moving, and jumps up in the air.</summary>
		[Fact]
		public void FlyMode_NoGravity_RisesByPitch()
		{
			CConfigDebug.Instance.flyMode = true;
			var game = StartWorld(false, 5);
			var player = game.playerTransform;
			Pitch(-30f);
			float start = player.position.y;
			Run("move 0 1 30");
			Assert.True(player.position.y > start + 1f, "did not rise: " + player.position);
			float high = player.position.y;
			Run("wait 30");
			Assert.InRange(player.position.y, high - 0.01f, high + 0.2f);
			Run("key Space");
			Run("wait 2");
			Assert.True(player.position.y > high + 0.2f, "no jump in the air");
		}

		/// <summary>J15: water in the cell above the player tints the screen blue and widens the view;
		/// out of it the tint and view go back. Under the world's floor he is put back on top of the
		/// column.</summary>
		[Fact]
		public void Underwater_Tint_And_BelowWorld_Rescue()
		{
			var game = StartWorld(true, 5);
			var player = game.playerTransform;
			var filter = Kit.Get<Image>(Kit.Get<CFilterController>(game.playerManager, "hudFilterController"), "filter");
			CPosition3 c = Arena(game, 3);
			Place(game, EBlockType.Water01, c.x, c.y + 1, c.z + 2);
			Run("move 0 1 12");
			Assert.Equal(c.z + 2, Mathf.RoundToInt(player.position.z));
			Assert.Equal(new Color(0, 0, 1, 0.2f), filter.color);
			Assert.Equal(90f, Camera.main.fieldOfView);
			Run("move 0 -1 15");
			Assert.Equal(0f, filter.color.a);
			Assert.Equal(85f, Camera.main.fieldOfView);

			player.position = new Vector3(c.x, -5f, c.z);
			Run("wait 1");
			Assert.Equal(game.world.GetHighestBlock(c.x, c.z) + 0.5f, player.position.y, 1);
			Run("wait 10");
			Assert.InRange(player.position.y, c.y + 0.4f, c.y + 0.45f);
		}

		/// <summary>J14, J16: the outline marks the empty cell on the touched face, and once the touch is
		/// held (1 s) the block itself; holding digs it: with a block in hand the hand's 1 a hit, the
		/// slider shows it, and the broken block goes to the inventory with a toast; the axe's swing
		/// takes a plank's full 8 (tap) and breaks it in three.</summary>
		[Fact]
		public void Dig_ByHold_HandAndAxe_ToInventory()
		{
			var game = StartWorld(true, 5);
			var player = game.playerManager;
			CPosition3 c = Arena(game, 3);
			Place(game, EBlockType.Grass, c.x, c.y - 1, c.z + 2);
			var target = new CPosition3(c.x, c.y - 1, c.z + 2);
			Vector2 at = ScreenPoint(new Vector3(target.x, target.y + 0.5f, target.z));
			// The same as "touch X Y 45", looked at on the way.
			var outline = Kit.Get<COutlineCube>(game.handPicker, "outlineBox");
			Input.HoldTouch(at, 45);
			Commands.Step(5);
			Assert.True(outline.gameObject.activeSelf);
			Assert.Equal(new Vector3(target.x, target.y + 1, target.z), outline.transform.position);
			Commands.Step(30);
			Assert.Equal(new Vector3(target.x, target.y, target.z), outline.transform.position);
			Commands.Step(10);
			var grass = game.world.GetBlock(target);
			Assert.InRange((int)grass.DamageHandler.health, 5, 9);
			string screen = Run("screen");
			Assert.True(screen.Contains("text Text \"" + grass.DamageHandler.health + " / 10\""), screen);
			// The same as "touch X Y 150", looked at the frame the grass breaks.
			Input.HoldTouch(at, 150);
			Assert.True(WaitFor(() => game.world.GetBlock(target) == null, 150), "the grass did not break");
			Assert.Equal(1, player.GetAmountItem(EBlockType.Grass));
			Assert.Contains("text Text \"+1\"", Run("screen"));
			Commands.Step(150);

			Place(game, EBlockType.PlankBirch, c.x, c.y, c.z + 1);
			var plank = new CPosition3(c.x, c.y, c.z + 1);
			at = ScreenPoint(new Vector3(plank.x, plank.y + 0.5f, plank.z));
			Run("click Item3");
			Run("touch " + at.x + " " + at.y);
			Run("wait 15");
			Assert.Equal(12, (int)game.world.GetBlock(plank).DamageHandler.health);
			Run("touch " + at.x + " " + at.y);
			Run("wait 15");
			Run("touch " + at.x + " " + at.y);
			Run("wait 15");
			Assert.Null(game.world.GetBlock(plank));
			Assert.Equal(21, player.GetAmountItem(EBlockType.PlankBirch));

			// An empty slot (its torches put back into the inventory) holds nothing: the bare hand
			// takes 1 a tap from the grass until it breaks.
			Run("click ButtonCraft");
			Run("click Item5");
			Run("click ButtonCrossBack");
			Assert.Equal(EBlockType.None, game.handPicker.getHandedBlock);
			Place(game, EBlockType.Grass, plank.x, plank.y, plank.z);
			for (int health = 9; health >= 0; health--)
			{
				Run("touch " + at.x + " " + at.y);
				Run("wait 15");
				Assert.Equal(health, (int)(game.world.GetBlock(plank)?.DamageHandler.health ?? 0));
			}
			Assert.Null(game.world.GetBlock(plank));
			Assert.Equal(2, player.GetAmountItem(EBlockType.Grass));

			// The iron axe and knife swing too: 16 axe and 16 sharp (half on wood) off a plank's 20.
			foreach (var tool in new[] { EBlockType.IronAxe, EBlockType.IronKnife })
			{
				player.AddItem(tool, 1, false);
				Select(tool.ToString());
				Place(game, EBlockType.PlankBirch, plank.x, plank.y, plank.z);
				Run("touch " + at.x + " " + at.y);
				Run("wait 15");
				Assert.Equal(tool == EBlockType.IronAxe ? 4 : 12, (int)game.world.GetBlock(plank).DamageHandler.health);
			}
		}

		/// <summary>The damage rules digging rests on: each handler's full, reduced (at least 1) and
		/// no damage by tool; the immortal handler; a multi-cell object's cells share one health.</summary>
		[Fact]
		public void DamageRules_ByBlockTypeAndTool()
		{
			StartWorld(true, 5);
			EWeaponType[] tools = { EWeaponType.Hand, EWeaponType.Pickaxe, EWeaponType.Axe, EWeaponType.Shovel, EWeaponType.Hammer, EWeaponType.Sharp, EWeaponType.Arrow };
			// Damage taken from a 16-damage tool of each type, and from a 3-damage one.
			int[] wood = { 1, 4, 16, 2, 8, 8, 0 }, woodWeak = { 1, 1, 3, 1, 1, 1, 0 };
			int[] hard = { 0, 16, 2, 4, 8, 2, 0 }, hardWeak = { 0, 3, 1, 1, 1, 1, 0 };
			int[] soft = { 1, 8, 2, 16, 4, 4, 0 }, softWeak = { 1, 1, 1, 3, 1, 1, 0 };
			for (int i = 0; i < tools.Length; i++)
			{
				AssertDamage(new CDamageWoodHandler(30, 30), tools[i], 16, wood[i]);
				AssertDamage(new CDamageWoodHandler(30, 30), tools[i], 3, woodWeak[i]);
				AssertDamage(new CDamageHardHandler(30, 30), tools[i], 16, hard[i]);
				AssertDamage(new CDamageHardHandler(30, 30), tools[i], 3, hardWeak[i]);
				AssertDamage(new CDamageSoftHandler(30, 30), tools[i], 16, soft[i]);
				AssertDamage(new CDamageSoftHandler(30, 30), tools[i], 3, softWeak[i]);
			}
			// Every tool in the game has a table entry of its kind.
			foreach (EBlockType tool in Enum.GetValues(typeof(EBlockType)))
			{
				if (CConfigBlocks.GetBlockCategory(tool) != EBlockCategory.Weapon || tool.ToString().EndsWith("Bow"))
					continue;
				WeaponInfo info = CConfigWeapons.GetWeaponInfo(tool);
				Assert.True(info.damage > 0, tool + " deals no damage");
				string kind = tool.ToString().Replace("Stone", "").Replace("Iron", "").Replace("Gold", "").Replace("Dia", "");
				var expected = kind == "PickAxe" ? EWeaponType.Pickaxe : kind == "Knife" || kind == "Spear" ? EWeaponType.Sharp : (EWeaponType)Enum.Parse(typeof(EWeaponType), kind);
				Assert.Equal(expected, info.type);
			}
			var world = CInGameController.Instance.world;
			var floor = world.GetBlock(new CPosition3(0, 0, 0));
			Assert.Equal(EBlockType.DarkMaterial, floor.type);
			Assert.False(floor.GetDamage(new DamageInfo(1000, EWeaponType.Pickaxe)));
			Assert.Equal(EBlockType.DarkMaterial, world.GetBlock(new CPosition3(0, 0, 0)).type);
		}

		/// <summary>J17: a tap with a block in hand builds on the aimed face (survival takes one from
		/// the inventory); the rotate button turns stairs and half blocks; fences join; a door and a
		/// bed take two cells (the bed sets a respawn point); a torch gets its light, a chest its
		/// store, a ladder its cell; a tap into the player's own cell builds nothing. In creative a
		/// pickaxe tap breaks a block at once.</summary>
		[Fact]
		public void Build_OnAimedFace_Rotations_Fences_Doors_Beds_Torches_Chests()
		{
			var game = StartWorld(false, 5);
			var world = game.world;
			CPosition3 c = Arena(game, 4);
			Func<int, int, CBlock> at = (dx, dz) => world.GetBlock(new CPosition3(c.x + dx, c.y, c.z + dz));
			// A block high above the terrain gets a new chunk up to the top height (639).
			Assert.NotNull(world.CreateBlock(EBlockType.Stones, new CPosition3(c.x, 75, c.z + 9), SDirectionInfo.defaultDirection, ESource.PlayerOrNPC));
			// The picks go to the second hotbar slot; the first keeps the pickaxe.
			Run("click Item2");
			// Far row first, so the near blocks do not stand in the way of the taps; none is tapped in
			// the lower left, where the joystick takes the touch.
			Select("Fence01");
			TapTop(c.x - 1, c.y - 1, c.z + 3);
			Assert.Equal("Fence01_NoSide", at(-1, 3).gameObjectComponent.name);
			TapTop(c.x, c.y - 1, c.z + 3);
			Assert.Equal("Fence01_OneSide", at(-1, 3).gameObjectComponent.name);
			Assert.Equal("Fence01_OneSide", at(0, 3).gameObjectComponent.name);
			TapTop(c.x + 1, c.y - 1, c.z + 3);
			Assert.Equal("Fence01_TwoSides", at(0, 3).gameObjectComponent.name);

			Select("Chest");
			TapTop(c.x + 2, c.y - 1, c.z + 3);
			Assert.NotNull(world.GetChest(new CPosition3(c.x + 2, c.y, c.z + 3)));

			Select("StairStone");
			Run("click ButtonRotateForward");
			Run("click ButtonRotateForward");
			TapTop(c.x - 2, c.y - 1, c.z + 2);
			Assert.Equal(EBlockType.StairStone, at(-2, 2).type);
			Assert.Equal(EDirection.Front, at(-2, 2).directions.blockDirection);
			Assert.Equal(ERotation.R180, at(-2, 2).directions.blockRotationX);
			// Twelve modes in a ring: ten more forward is the first again, one back the last.
			for (int i = 0; i < 10; i++)
				Run("click ButtonRotateForward");
			Run("click ButtonRotateBack");
			Select("HalfStone");
			TapTop(c.x, c.y - 1, c.z + 2);
			Assert.Equal(EBlockType.HalfStone, at(0, 2).type);
			Assert.Equal(EDirection.Up, at(0, 2).directions.blockDirection);
			Assert.Equal(ERotation.R180, at(0, 2).directions.blockRotationX);
			Assert.Equal(ERotation.R270, at(0, 2).directions.blockRotationZ);
			Run("click ButtonRotateForward");

			Select("WoodLadder");
			TapTop(c.x + 2, c.y - 1, c.z + 2);
			Assert.Equal(EBlockType.WoodLadder, at(2, 2).type);

			Select("Door01");
			TapTop(c.x + 1, c.y - 1, c.z + 2);
			Assert.Equal(EBlockType.Door01, at(1, 2).type);
			Assert.Equal(EBlockType.Placeholder, world.GetBlock(new CPosition3(c.x + 1, c.y + 1, c.z + 2)).type);
			Assert.False(world.doorStateMap[new CPosition3(c.x + 1, c.y, c.z + 2)]);

			Select("Bed");
			TapTop(c.x - 1, c.y - 1, c.z + 1);
			Assert.Equal(EBlockType.Bed, at(-1, 1).type);
			Assert.Equal(EBlockType.Placeholder, at(-1, 2).type);
			Assert.Contains(new CPosition3(c.x - 1, c.y + 1, c.z + 1), world.bedPositions);
			Assert.Contains("Respawn point was set.", Kit.Get<Text>(game.tooltipController, "tooltipText").text);

			Select("Torch");
			TapTop(c.x + 2, c.y - 1, c.z + 1);
			Assert.Equal(EBlockType.Torch, at(2, 1).type);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<CTorchLight>(), l => l.gameObject.activeInHierarchy
				&& Vector3.Distance(l.transform.position, new Vector3(c.x + 2, c.y, c.z + 1)) < 1f && l.range == 15);

			// Straight down: the cell the player stands in is refused.
			Run("click Item5");
			Assert.Equal(EBlockType.Stones, game.handPicker.getHandedBlock);
			Pitch(90f);
			Run("touch 640 360");
			Run("wait 12");
			Assert.Null(world.GetBlock(new CPosition3(c.x, c.y, c.z)));
			Pitch(45f);

			// Creative: the pickaxe breaks the bed, both cells, at once.
			Run("click Item1");
			Assert.Equal(EBlockType.StonePickAxe, game.handPicker.getHandedBlock);
			Vector2 p = ScreenPoint(new Vector3(c.x - 1, c.y + 0.5f, c.z + 1));
			Run("touch " + p.x + " " + p.y);
			Run("wait 12");
			Assert.Null(at(-1, 1));
			Assert.Null(at(-1, 2));
			Assert.Empty(world.bedPositions);
		}

		/// <summary>J17 (survival): building takes the block from the inventory; building into a
		/// creature is refused.</summary>
		[Fact]
		public void Build_TakesFromInventory_RefusedIntoCreature()
		{
			var game = StartWorld(true, 5);
			CPosition3 c = Arena(game, 3);
			TapTop(c.x - 1, c.y - 1, c.z + 2);
			Assert.Equal(EBlockType.PlankBirch, game.world.GetBlock(new CPosition3(c.x - 1, c.y, c.z + 2)).type);
			Assert.Equal(19, game.playerManager.GetAmountItem(EBlockType.PlankBirch));

			var spot = new Vector3(c.x + 1, c.y - 0.3f, c.z + 2);
			Assert.True(game.npcManager.GenerateNPC(ENpcType.Cow, spot, false));
			Run("wait 2");
			Assert.Contains(game.npcManager.GetNpcsByType(ENpcType.Cow, true), n => Vector3.Distance(n.transform.position, spot) < 0.4f);
			TapTop(c.x + 1, c.y - 1, c.z + 2);
			Assert.Null(game.world.GetBlock(new CPosition3(c.x + 1, c.y, c.z + 2)));
			Assert.Equal(19, game.playerManager.GetAmountItem(EBlockType.PlankBirch));
		}

		/// <summary>J18: a tap opens and closes every door type (the chunk is rebuilt each time); a tap
		/// on a crafting table or a furnace opens the cross menu on its craft tab.</summary>
		[Fact]
		public void Use_Doors_CraftingTable_Furnace()
		{
			var game = StartWorld(false, 5);
			var world = game.world;
			CPosition3 c = Arena(game, 3);
			EBlockType[] doors = { EBlockType.Door01, EBlockType.Door02, EBlockType.DoorGold, EBlockType.DoorDia };
			var pos = new CPosition3(c.x, c.y, c.z + 2);
			foreach (var door in doors)
			{
				Select(door.ToString());
				TapTop(pos.x, pos.y - 1, pos.z);
				Assert.Equal(door, world.GetBlock(pos).type);
				Vector2 p = ScreenPoint(new Vector3(pos.x, pos.y + 0.7f, pos.z - 0.5f));
				Run("touch " + p.x + " " + p.y);
				Assert.True(world.IsDoorOpen(pos), door + " did not open");
				Run("wait 12");
				p = ScreenPoint(new Vector3(pos.x, pos.y + 0.7f, pos.z));
				Run("touch " + p.x + " " + p.y);
				Assert.False(world.IsDoorOpen(pos), door + " did not close");
				Run("wait 12");
				// Broken, the door's state goes with it.
				world.GetBlock(pos).Remove(ESource.PlayerOrNPC);
				Commands.Step(1);
				Assert.Null(world.GetBlock(pos));
				Assert.False(world.doorStateMap.ContainsKey(pos));
			}

			foreach (var table in new[] { EBlockType.CraftingTable, EBlockType.Furnace })
			{
				Place(game, table, c.x, c.y, c.z + 1);
				Vector2 p = ScreenPoint(new Vector3(c.x, c.y + 0.5f, c.z + 1));
				Run("touch " + p.x + " " + p.y);
				Assert.Equal("CrossMenu", game.inGameManager.GetActualMenu());
				Assert.Contains("button ButtonCraftTab", Run("screen"));
				Run("click ButtonCrossBack");
				Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
				game.world.RemoveBlock(new CPosition3(c.x, c.y, c.z + 1), ESource.PlayerOrNPC);
			}
		}

		/// <summary>J34: B anchors at the aimed block, each wheel notch puts that block type one further
		/// along z (X: along x), skipping taken cells; C removes the anchor and turns the wheel into
		/// removing; B again ends it.</summary>
		[Fact]
		public void FastBuild_Keys_And_Wheel()
		{
			var game = StartWorld(false, 5);
			var world = game.world;
			CPosition3 c = Arena(game, 4);
			Place(game, EBlockType.GreyBrick, c.x, c.y, c.z + 1);
			Place(game, EBlockType.Stones, c.x, c.y, c.z + 3);
			Func<int, int, EBlockType> at = (dx, dz) =>
			{
				var b = world.GetBlock(new CPosition3(c.x + dx, c.y, c.z + dz));
				return b == null ? EBlockType.None : b.type;
			};
			// The anchor is where the last touch aims: a drag ending on the brick.
			Vector2 p = ScreenPoint(new Vector3(c.x, c.y + 0.5f, c.z + 1));
			Input.DragTouch(p + new Vector2(0, 2), new Vector2(0, -2), 1);
			Commands.Step(3);
			Run("key B");
			Run("wheel 3");
			Assert.Equal(EBlockType.GreyBrick, at(0, 2));
			Assert.Equal(EBlockType.Stones, at(0, 3));
			Assert.Equal(EBlockType.GreyBrick, at(0, 4));
			Run("key X");
			Run("wheel 2");
			Assert.Equal(EBlockType.GreyBrick, at(1, 4));
			Assert.Equal(EBlockType.GreyBrick, at(2, 4));
			Run("key C");
			Assert.Equal(EBlockType.None, at(2, 4));
			Run("wheel -2");
			Assert.Equal(EBlockType.None, at(1, 4));
			Assert.Equal(EBlockType.None, at(0, 4));
			Run("key B");
			Run("wheel -1");
			Assert.Equal(EBlockType.GreyBrick, at(0, 2));
			Assert.Equal(EBlockType.None, at(-1, 4));
		}

		// ------------------------------------------------------------------ helpers

		static void AssertDamage(CDamageHandlerBase handler, EWeaponType tool, int damage, int expected)
		{
			handler.Damage(new DamageInfo(damage, tool));
			Assert.True(30 - expected == handler.health, handler.GetType().Name + " took " + (30 - handler.health) + " from " + damage + " " + tool + ", not " + expected);
		}

		/// <summary>The arena: stone floor (tops at y - 0.5) from 2 cells left to 2 right and from the
		/// player's cell to depth cells ahead (+z), air above it 12 high; the player stands on it
		/// looking along +z, 45 degrees down. Returns the player's cell.</summary>
		static CPosition3 Arena(CInGameController game, int depth)
		{
			var world = game.world;
			Commands.Step(15);
			var p = game.playerTransform.position;
			var c = new CPosition3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y - 0.925f), Mathf.RoundToInt(p.z));
			for (int x = c.x - 2; x <= c.x + 2; x++)
				for (int z = c.z - 1; z <= c.z + depth; z++)
				{
					Place(game, EBlockType.Stones, x, c.y - 1, z);
					for (int y = c.y; y < c.y + 12; y++)
						world.RemoveBlock(new CPosition3(x, y, z), ESource.PlayerOrNPC);
				}
			game.playerTransform.position = new Vector3(c.x, c.y - 0.5f + 0.93f, c.z);
			game.playerTransform.rotation = Quaternion.identity;
			Camera.main.transform.localRotation = Quaternion.Euler(45f, 0f, 0f);
			Commands.Step(5);
			return c;
		}

		/// <summary>Puts a block in a cell, replacing what is there (the chunk is rebuilt next frame).</summary>
		static void Place(CInGameController game, EBlockType type, int x, int y, int z)
		{
			var pos = new CPosition3(x, y, z);
			game.world.RemoveBlock(pos, ESource.PlayerOrNPC);
			Assert.NotNull(game.world.CreateBlock(type, pos, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC));
			Commands.Step(1);
		}

		/// <summary>Drags the view to a pitch (down is positive): the drag's pixels times 1/10 times
		/// YSensitivity / (720 / 100) give the degrees.</summary>
		static void Pitch(float degrees)
		{
			float now = Camera.main.transform.localEulerAngles.x;
			if (now > 180f)
				now -= 360f;
			float perPixel = 0.1f * CInGameController.Instance.firstPersonController.m_MouseLook.YSensitivity / 7f;
			Run("look 0 " + ((now - degrees) / perPixel).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>A tap on the top face of the block in a cell, then the frames the hand needs.</summary>
		static void TapTop(int x, int y, int z)
		{
			Vector2 p = ScreenPoint(new Vector3(x, y + 0.5f, z));
			Run("touch " + p.x + " " + p.y);
			Run("wait 12");
		}

		/// <summary>The screen pixel showing a world point (the inverse of the camera's ray).</summary>
		static Vector2 ScreenPoint(Vector3 world)
		{
			var camera = Camera.main;
			Vector3 local = Quaternion.Inverse(camera.transform.rotation) * (world - camera.transform.position);
			float tanHalf = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = local.x / local.z / (tanHalf * camera.aspect), y = local.y / local.z / tanHalf;
			return new Vector2(Mathf.Round((x + 1f) * UnityEngine.Screen.width / 2f), Mathf.Round((y + 1f) * UnityEngine.Screen.height / 2f));
		}
	}
}
