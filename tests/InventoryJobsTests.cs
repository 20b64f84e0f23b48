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
	/// The hotbar, the cross menu's inventory and crafting tabs, chests and eating (jobs J19-J23),
	/// played from the host's own scenes and typed commands; plus the rules they rest on. What the
	/// player would have picked up before (planks, a chest, food, a hit) is handed over through the
	/// game's own AddItem and GetDamage.
	/// </summary>
	[Collection("Engine")]
	public class InventoryJobsTests : GameDriver
	{
		public InventoryJobsTests()
			: base("inventory")
		{
		}

		// ------------------------------------------------------------------ the jobs

		/// <summary>J19: the item buttons put their item in hand; the sixth opens the cross menu on its
		/// block tab, its tabs switch (the grid comes back with its tab), and with the grid open a
		/// filled slot goes back to the grid.</summary>
		[Fact]
		public void Hotbar_SelectsHand_SixthOpensCrossMenuTabs_SlotBackToGrid()
		{
			var game = StartWorld(true, 7);
			Run("click Item2");
			Assert.Equal(EBlockType.StoneKnife, game.handPicker.getHandedBlock);
			Run("click Item5");
			Assert.Equal(EBlockType.Torch, game.handPicker.getHandedBlock);

			Run("click ButtonCraft");
			Assert.Equal("CrossMenu", game.inGameManager.GetActualMenu());
			Assert.False(game.firstPersonController.enabled);
			Assert.Contains("button ItemSand \"60\"", Run("screen"));
			Run("click ButtonTabCraft");
			string craft = Run("screen");
			Assert.Contains("button ButtonCraftTabBlock", craft);
			Assert.DoesNotContain("button ItemSand", craft);
			Run("click ButtonTabBlocks");
			Run("wait 1");
			Assert.Contains("button ItemSand \"60\"", Run("screen"));

			Run("click Item3");
			Assert.Equal(EBlockType.None, game.bottomBar.BackpackItems[2]);
			Assert.Equal(EBlockType.None, game.handPicker.getHandedBlock);
			Run("wait 1");
			Assert.Contains("button ItemStoneAxe \"1\"", Run("screen"));

			Run("click ButtonCraft");
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			Assert.True(game.firstPersonController.enabled);
		}

		/// <summary>J20: a grid cell swaps with the selected slot; into an empty slot it moves and its
		/// cell goes.</summary>
		[Fact]
		public void Inventory_CellSwapsWithSelectedSlot()
		{
			var game = StartWorld(true, 7);
			var grid = game.crossMenu.inventoryManager.inventoryMenuScript;
			Run("click Item2");
			Run("click ButtonCraft");
			Run("click ItemSand");
			Assert.Equal(EBlockType.Sand, game.bottomBar.BackpackItems[1]);
			Assert.Equal(EBlockType.Sand, game.handPicker.getHandedBlock);
			// The same cell now holds the knife.
			var cell = grid.inventoryItemList.Single(c => c.name == "ItemSand");
			Assert.Equal(EBlockType.StoneKnife, cell.type);
			Assert.True(game.crossMenu.inventoryManager.GetItem(EBlockType.Sand).inBottomBar);
			Assert.False(game.crossMenu.inventoryManager.GetItem(EBlockType.StoneKnife).inBottomBar);

			Run("click Item3");
			Run("wait 1");
			Run("click ItemStoneAxe");
			Assert.Equal(EBlockType.StoneAxe, game.bottomBar.BackpackItems[2]);
			Run("wait 1");
			Assert.DoesNotContain(grid.inventoryItemList, c => c.type == EBlockType.StoneAxe);
			Assert.Contains("hotbar: 1:PlankBirch x20 2:Sand x60 3:[StoneAxe x1]", Run("screen"));
		}

		/// <summary>J21: a recipe needing a crafting table is refused away from one, with its tooltip;
		/// chosen recipes take their sources and wait in the queue; cancelling the running one refunds
		/// it, delivers nothing and starts the next; near a placed table the table's recipe is made; a
		/// recipe without its sources is refused.</summary>
		[Fact]
		public void Crafting_QueueCancelRefund_StationNeeded_MissingSourcesRefused()
		{
			var game = StartWorld(true, 7);
			var inv = game.crossMenu.inventoryManager;
			game.playerManager.AddItem(EBlockType.PlankWood, 6);
			Run("click ButtonCraft");
			Run("click ButtonTabCraft");

			Run("click ButtonCraftTabWeapon");
			Run("click ItemArrow");
			Run("wait 10");
			string away = Run("screen");
			Assert.Contains("text Text \"You need to be near a crafting table\"", away);
			Assert.Contains("button ButtonCraftItem \"Craft\" (disabled)", away);

			Run("click ButtonCraftTabBlock");
			Run("click ItemStairBirch");
			Run("click ItemStairBirch");
			Run("click ButtonCraftItem");
			Assert.Equal(18, inv.GetItemAmount(EBlockType.PlankBirch));
			Run("click ItemCraftingTable");
			Run("click ButtonCraftItem");
			Assert.Equal(1, inv.GetItemAmount(EBlockType.PlankWood));
			Assert.Equal(EBlockType.CraftingTable, Waiting(game, 1).ProductType);

			Run("wait 30");
			Run("click Waiting0");
			Assert.Equal(20, inv.GetItemAmount(EBlockType.PlankBirch));
			Assert.Equal(EBlockType.CraftingTable, Waiting(game, 0).ProductType);
			Run("wait 280");
			Assert.Equal(0, inv.GetItemAmount(EBlockType.CraftingTable));
			Run("wait 30");
			Assert.Equal(1, inv.GetItemAmount(EBlockType.CraftingTable));
			Assert.Equal(0, inv.GetItemAmount(EBlockType.StairBirch));
			Assert.False(inv.IsInInventory(EBlockType.None));
			Assert.False(Waiting(game, 0).IsSetTimer());
			Run("click ButtonCrossBack");

			// The table into the hotbar and onto the ground ahead.
			PutInHotbar(EBlockType.CraftingTable, 3);
			var table = TapGroundAndBuild(game, 0, 3);
			Assert.Equal(EBlockType.CraftingTable, game.world.GetBlock(table, true).type);

			Run("click ButtonCraft");
			Run("click ButtonTabCraft");
			Run("click ButtonCraftTabWeapon");
			Run("click ItemArrow");
			Run("click ButtonCraftItem");
			Run("wait 151");
			Assert.Equal(31, inv.GetItemAmount(EBlockType.Arrow));
			Assert.False(inv.IsInInventory(EBlockType.PlankWood));

			Run("click ButtonCraftTabBlock");
			Run("click ItemTorch");
			Run("wait 10");
			string refused = Run("screen");
			Assert.Contains("text Text \"Not enough resources\"", refused);
			Assert.Contains("button ButtonCraftItem \"Craft\" (disabled)", refused);

			// A knife at the table; a plank is left, so the arrow stays craftable there.
			game.playerManager.AddItem(EBlockType.Stones, 1);
			game.playerManager.AddItem(EBlockType.PlankWood, 5);
			int knives = inv.GetItemAmount(EBlockType.StoneKnife);
			Run("click ButtonCraftTabWeapon");
			Run("click ItemStoneKnife");
			Run("click ButtonCraftItem");
			Run("wait 301");
			Assert.Equal(knives + 1, inv.GetItemAmount(EBlockType.StoneKnife));

			// Away from the table, a cancelled craft's refund leaves the arrow refused.
			Run("click ButtonCraftTabBlock");
			Run("click ButtonCrossBack");
			Run("move 0 -1 60");
			Run("click ButtonCraft");
			Run("click ButtonTabCraft");
			Run("click ItemStairBirch");
			Run("click ButtonCraftItem");
			Run("click Waiting0");
			Run("click ItemArrow");
			Assert.Contains("button ButtonCraftItem \"Craft\" (disabled)", Run("screen"));
		}

		/// <summary>J22: a placed chest opens on a tap; whole stacks move both ways, a stack of a type
		/// already inside joins it; the content is saved with the world and is there after loading, as
		/// are the chest's damage and the player's health and armour.</summary>
		[Fact]
		public void Chest_MoveStacksBothWays_SavedAndLoadedWithWorld()
		{
			var game = StartWorld(true, 7);
			var inv = game.crossMenu.inventoryManager;
			game.playerManager.AddItem(EBlockType.Chest, 1);
			PutInHotbar(EBlockType.Chest, 3);
			var pos = TapGroundAndBuild(game, 0, 3);
			Assert.NotNull(game.world.GetChest(pos));

			TouchAt(new Vector3(pos.x, pos.y, pos.z - 0.5f), 2);
			Run("wait 2");
			Assert.Equal("ChestMenu", game.inGameManager.GetActualMenu());
			Run("click InventoryItems/ItemSand");
			Run("wait 2");
			Run("click InventoryItems/ItemGround");
			Run("wait 2");
			var chest = game.world.GetChest(pos);
			Assert.Equal(60, chest.GetItem(EBlockType.Sand).amount);
			Assert.False(inv.IsInInventory(EBlockType.Sand));
			Assert.Contains("button ItemGround \"50\"", Run("screen"));

			Run("click ChestItems/ItemSand");
			Run("wait 2");
			Assert.Null(chest.GetItem(EBlockType.Sand));
			Assert.Equal(60, inv.GetItemAmount(EBlockType.Sand));
			Run("click ButtonChestBack");
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());

			// More ground dug meanwhile joins the chest's stack.
			game.playerManager.AddItem(EBlockType.Ground, 5);
			TouchAt(new Vector3(pos.x, pos.y, pos.z - 0.5f), 2);
			Run("wait 2");
			Run("click InventoryItems/ItemGround");
			Run("wait 2");
			Assert.Equal(55, chest.GetItem(EBlockType.Ground).amount);
			Assert.Single(chest.items);
			Run("click ButtonChestBack");

			game.playerManager.damageHandler.Damage(20);
			game.playerManager.GainArmor(10);
			game.world.GetBlock(pos).GetDamage(new DamageInfo(4, EWeaponType.Axe));
			short chestHealth = game.world.GetBlock(pos).DamageHandler.health;
			Assert.True(chestHealth < game.world.GetBlock(pos).DamageHandler.maxHealth);
			string worldFile = Path.Combine(data, "Saves", "T", "world");
			Run("click ButtonPause");
			Run("click ButtonMainMenu");
			Assert.True(Poll(() => File.Exists(worldFile) && File.ReadAllText(worldFile).Contains("\"amount\":55") && File.Exists(Path.Combine(data, "Saves", "T", "player"))), "the chest was not saved");
			// The main menu listed the saves as it opened, maybe before the writer thread had written
			// the world file: the next start lists it.
			Restart();
			Run("click ButtonLoadWorld_T");
			game = CInGameController.Instance;
			Assert.True(WaitFor(() => !Kit.Get<CUILoadingScreen>(game, "loadingScreen").gameObject.activeSelf, 900), "the world was not loaded");
			Run("wait 2");
			Assert.Contains("health 80/100, armor 10", Run("screen"));
			Assert.Equal(chestHealth, game.world.GetBlock(pos).DamageHandler.health);
			TouchAt(new Vector3(pos.x, pos.y, pos.z - 0.5f), 2);
			Run("wait 2");
			Assert.Equal("ChestMenu", game.inGameManager.GetActualMenu());
			Assert.Contains("button ItemGround \"55\"", Run("screen"));
			Run("click ChestItems/ItemGround");
			Assert.Equal(55, game.crossMenu.inventoryManager.GetItemAmount(EBlockType.Ground));
		}

		/// <summary>J23: a tap with food in hand eats one: Meat heals 10 and BowlMushroom 20 up to the
		/// maximum; at full health the food is still eaten and heals nothing; the last piece empties
		/// the slot and the hand.</summary>
		[Fact]
		public void EatFood_HealsByTable_UpToMax_LastPieceEmptiesSlot()
		{
			var game = StartWorld(true, 7);
			var player = game.playerManager;
			player.AddItem(EBlockType.Meat, 2);
			player.AddItem(EBlockType.BowlMushroom, 1);
			player.GetDamage(35);
			PutInHotbar(EBlockType.Meat, 3);
			PutInHotbar(EBlockType.BowlMushroom, 4);
			Run("click Item3");

			Run("touch 640 360 2");
			Assert.Equal(75, (int)player.damageHandler.health);
			Assert.Equal(1, player.GetAmountItem(EBlockType.Meat));
			Run("wait 5");
			Run("touch 640 360 2");
			Assert.Equal(85, (int)player.damageHandler.health);
			Assert.Equal(EBlockType.None, game.bottomBar.BackpackItems[2]);
			Assert.Equal(EBlockType.None, game.handPicker.getHandedBlock);

			Run("click Item4");
			Run("touch 640 360 2");
			Assert.Equal(100, (int)player.damageHandler.health);
			Assert.Contains("text HealthText \"100\"", Run("screen"));

			player.AddItem(EBlockType.Meat, 1);
			PutInHotbar(EBlockType.Meat, 3);
			Run("touch 640 360 2");
			Assert.Equal(100, (int)player.damageHandler.health);
			Assert.Equal(0, player.GetAmountItem(EBlockType.Meat));
		}

		// ------------------------------------------------------------------ the rules

		/// <summary>Choosing a tile again raises the amount only while the inventory pays for it; the
		/// same product crafted again joins its queue slot and comes out once per unit; dying refunds
		/// the whole queue and stops it.</summary>
		[Fact]
		public void Crafting_MultiplierCappedByStock_SameProductStacks_DeathRefundsQueue()
		{
			var game = StartWorld(true, 7);
			var inv = game.crossMenu.inventoryManager;
			game.playerManager.AddItem(EBlockType.PlankWood, 6);
			Run("click ButtonCraft");
			Run("click ButtonTabCraft");
			Run("click ButtonCraftTabBlock");
			Run("click ItemDoor02");
			Run("click ItemDoor02");
			Assert.Contains("text Amount \"5\"", Run("screen"));
			Assert.DoesNotContain("text Amount \"10\"", Run("screen"));

			Run("click ItemStairBirch");
			Run("click ButtonCraftItem");
			Run("click ItemStairBirch");
			Run("click ButtonCraftItem");
			Assert.Equal(2, Waiting(game, 0).GetMultiplier());
			Assert.False(Waiting(game, 1).IsSetTimer());
			Run("wait 151");
			Assert.Equal(1, inv.GetItemAmount(EBlockType.StairBirch));
			Assert.Equal(1, Waiting(game, 0).GetMultiplier());
			Run("wait 160");
			Assert.Equal(2, inv.GetItemAmount(EBlockType.StairBirch));
			Assert.False(Waiting(game, 0).IsSetTimer());

			Run("click ItemStairBirch");
			Run("click ItemStairBirch");
			Run("click ButtonCraftItem");
			Run("click ItemDoor02");
			Run("click ButtonCraftItem");
			Assert.Equal(16, inv.GetItemAmount(EBlockType.PlankBirch));
			Assert.Equal(1, inv.GetItemAmount(EBlockType.PlankWood));
			game.playerManager.GetDamage(200);
			Assert.Equal("DeathMenu", game.inGameManager.GetActualMenu());
			Assert.Equal(18, inv.GetItemAmount(EBlockType.PlankBirch));
			Assert.Equal(6, inv.GetItemAmount(EBlockType.PlankWood));
			Run("wait 200");
			Assert.Equal(2, inv.GetItemAmount(EBlockType.StairBirch));
			Assert.False(inv.IsInInventory(EBlockType.Door02));
		}

		// ------------------------------------------------------------------ helpers

		/// <summary>Through the grid: the slot's item goes back, the item's cell goes into the slot.</summary>
		static void PutInHotbar(EBlockType type, int slot)
		{
			Run("click ButtonCraft");
			Run("click ButtonTabBlocks");
			Run("wait 1");
			Run("click Item" + slot);
			Run("wait 1");
			Run("click Item" + type);
			Run("click ButtonCrossBack");
			Assert.Equal(type, CInGameController.Instance.bottomBar.BackpackItems[slot - 1]);
		}

		/// <summary>Taps the top of the ground at (x, z) with the held block; returns where it stands.</summary>
		static CPosition3 TapGroundAndBuild(CInGameController game, int x, int z)
		{
			int top = game.world.GetHighestBlock(x, z);
			TouchAt(new Vector3(x, top + 0.5f, z), 2);
			Run("wait 5");
			return new CPosition3(x, top + 1, z);
		}

		static CCraftingItemWaiting Waiting(CInGameController game, int slot)
		{
			return Kit.Get<GameObject[]>(game.crossMenu.GetCraftManager(), "productList")[slot].GetComponent<CCraftingItemWaiting>();
		}

		/// <summary>Touches the screen where the point shows (the player's finger on what they see).</summary>
		static void TouchAt(Vector3 world, int frames)
		{
			var cam = Camera.main;
			Vector3 local = Quaternion.Inverse(cam.transform.rotation) * (world - cam.transform.position);
			float tanHalf = Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = (local.x / local.z / (tanHalf * cam.aspect) + 1f) * Screen.width / 2f;
			float y = (local.y / local.z / tanHalf + 1f) * Screen.height / 2f;
			Run("touch " + Mathf.RoundToInt(x) + " " + Mathf.RoundToInt(y) + " " + frames);
		}
	}
}
