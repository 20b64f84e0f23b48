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
	/// NPCs, weapons and arrows, player health, death and respawn, the HUD helpers and the ads
	/// (jobs J24-J27, J35-J39), played from the host's own scenes and typed commands; plus the
	/// rules they rest on.
	/// </summary>
	[Collection("Engine")]
	public class CombatJobsTests : GameDriver
	{
		public CombatJobsTests()
			: base("combat")
		{
		}

		// ------------------------------------------------------------------ the jobs

		/// <summary>J24: an enemy's hit costs health, less with armour; the HUD text, the pain shake and
		/// the watch-an-ad button follow.</summary>
		[Fact]
		public void PlayerHealth_HitsReducedByArmour_WithPainTextAndAdButton()
		{
			var game = StartWorld(true, 7);
			var player = game.playerManager;
			PlaceNpc(ENpcType.Zombie, 3, true);

			Assert.True(WaitFor(() => player.damageHandler.health < 100, 120), "the zombie never hit");
			Assert.Equal(95, (int)player.damageHandler.health);
			Commands.Step(1);
			Assert.NotEqual(Vector2.zero, Kit.Get<CPainHUD>(player, "painHud").shakeController.shakeOffset);
			string hud = Run("screen");
			Assert.Contains("text HealthText \"95\"", hud);
			Assert.Contains("button ButtonAdHealth", hud);

			// 50 armour: the next 5-damage hit takes 5 * 75 / 125 = 3.
			player.GainArmor(50);
			Assert.True(WaitFor(() => player.damageHandler.health < 95, 60), "no second hit");
			Assert.Equal(92, (int)player.damageHandler.health);
			Assert.Contains("text ArmorText \"50\"", Run("screen"));
		}

		/// <summary>J25: the spawn loop puts day-one types at least 8 from the player; an enemy sees,
		/// follows over the terrain and attacks through its attack animation event; a hurt friendly
		/// one flees; a flyer waits for its column; a spider loaded mid-climb climbs on.</summary>
		[Fact]
		public void Npcs_SpawnAwayFromPlayer_EnemyAttacks_FriendlyFlees()
		{
			// 40 units: 5 x 5 chunks, room for 9 NPCs.
			var game = StartWorld(true, 7, 4);
			var manager = game.npcManager;
			var seen = new HashSet<CNpcBase>(manager.GetNpcsByType<CNpcBase>(false));
			var spawned = new List<float>();
			for (int frame = 0; frame < 960; frame++)
			{
				Commands.Step(1);
				foreach (var npc in manager.GetNpcsByType<CNpcBase>(false))
				{
					Assert.NotEqual(EMovingState.None, npc.movingState);
					Assert.True(CConfigGame.NPC.npcGeneratorData[npc.typeOfNpc].minDaysCount <= game.dayController.dayCount, npc.typeOfNpc + " is not unlocked on day 1");
					if (seen.Add(npc))
						spawned.Add(Vector3.Distance(npc.transform.position, game.playerTransform.position));
				}
			}
			Assert.NotEmpty(spawned);
			Assert.All(spawned, d => Assert.True(d >= 8f, "spawned " + d + " from the player"));

			// A hurt horse runs away from the player.
			var horse = PlaceNpc(ENpcType.Horse, 2.5f, false);
			float before = Distance(horse, game);
			Run("click Item3");
			Run("touch 640 360");
			Assert.True(WaitFor(() => horse.damageHandler.health < horse.damageHandler.maxHealth, 20), "the axe missed the horse");
			Assert.True(WaitFor(() => horse.movingState == EMovingState.Running, 30), "the horse did not flee");
			Commands.Step(30);
			Assert.True(Distance(horse, game) > before + 1f);

			// A zombie facing the player follows and bites.
			var zombie = PlaceNpc(ENpcType.Zombie, -5, true);
			Assert.True(WaitFor(() => zombie.movingState == EMovingState.Following, 30), "the zombie did not see the player");
			Assert.True(WaitFor(() => zombie.movingState == EMovingState.Attacking, 120), "the zombie did not reach the player");
			Assert.True(Distance(zombie, game) < 2f, "the zombie stopped " + Distance(zombie, game) + " away");
			Assert.True(WaitFor(() => game.playerManager.damageHandler.health < 100, 60), "the attack event did no damage");

			// A bee (a flyer) wakes at once in a loaded column; in one not loaded yet, when it comes in.
			PlaceNpc(ENpcType.ZombieBee, 15, false);
			var p = game.playerTransform.position;
			Assert.True(manager.GenerateNPC(ENpcType.ZombieBee, new Vector3(p.x, 40, p.z + 35), false));
			var bee = manager.GetNpcsByType(ENpcType.ZombieBee, false).Single(n => !n.isActive);
			Run("move 0 1 90");
			Assert.True(WaitFor(() => bee.isActive, 300), "the bee never woke");
			manager.OnNpcDied(bee); // room under the cap for the spider

			// A spider saved mid-climb up a wall climbs on.
			p = game.playerTransform.position;
			int x = Mathf.RoundToInt(p.x), z = Mathf.RoundToInt(p.z) - 5, top = game.world.GetHighestBlock(x, z);
			for (int dx = -1; dx <= 1; dx++)
				for (int y = top + 1; y <= top + 5; y++)
					game.world.CreateBlock(EBlockType.Stones, new CPosition3(x + dx, y, z - 2), SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
			var saved = new SerializedNPCs().Init();
			saved.npcs.Add(new CSerializedNPC { type = ENpcType.ZombieSpider, state = EMovingState.Walking, climb = true, position = new Vector3(x, top + 1, z), rotation = Quaternion.Euler(0, 180, 0), velocity = new Vector3(0, 0.02f, 0) });
			manager.Load(saved, 6);
			var spider = manager.GetNpcsByType(ENpcType.ZombieSpider, true).Single();
			Commands.Step(30);
			Assert.True(!spider.GetComponent<Rigidbody>().useGravity && spider.transform.position.y > top + 1.5f, "the spider did not climb on");
		}

		/// <summary>J25 (grazing): an animal standing on grass grazes by itself, in time: the grass under
		/// it becomes ground, which grows back after 10 s; a hit mid-meal, or a load, does not stop its
		/// grazing.</summary>
		[Fact]
		public void Grazing_TurnsGrassUnderTheAnimalToGround_ThenBack()
		{
			var game = StartWorld(false, 7);
			var p = game.playerTransform.position;
			int x = Mathf.RoundToInt(p.x), z = Mathf.RoundToInt(p.z) + 3;
			while (game.world.GetBlock(new CPosition3(x, game.world.GetHighestBlock(x, z), z), true).type != EBlockType.Grass)
				z++;
			var cow = (CFriendlyNpc)PlaceNpc(ENpcType.Cow, z - p.z, false);
			Assert.True(WaitFor(() => cow.movingState == EMovingState.Eating, 30000), "the cow never grazed");
			// The cell the cow's feet are in, rounded up, and the block below it.
			var f = cow.transform.position;
			var grass = game.world.GetBlock(new CPosition3((int)Math.Ceiling(f.x), (int)Math.Ceiling(f.y) - 1, (int)Math.Ceiling(f.z)), true);
			Assert.Equal(EBlockType.Grass, grass.type);
			Assert.True(WaitFor(() => grass.type == EBlockType.Ground, 30000), "the cow never finished grazing");
			Assert.NotEqual(EMovingState.Eating, cow.movingState);
			Commands.Step(295);
			Assert.Equal(EBlockType.Ground, grass.type);
			Commands.Step(10);
			Assert.Equal(EBlockType.Grass, grass.type);

			// A hit while grazing ends the meal (the grass is eaten and grows back): the cow grazes again.
			Assert.True(WaitFor(() => cow.movingState == EMovingState.Eating, 30000), "the cow never grazed again");
			cow.GetDamage(new DamageInfo(1, EWeaponType.Hand, 0f, new DamageSource(game.playerTransform, game.playerManager)));
			Commands.Step(310);
			Assert.True(WaitFor(() => cow.movingState == EMovingState.Eating, 30000), "the cow never grazed after the hit");

			// Saved mid-meal and loaded, it eats on with no grass in hand: a hit just ends the meal.
			Run("click ButtonPause");
			Run("click ButtonMainMenu");
			Restart();
			Run("click ButtonLoadWorld_T");
			game = WaitForWorld();
			var loaded = game.npcManager.GetNpcsByType(ENpcType.Cow, false).First(n => n.movingState == EMovingState.Eating);
			Run("move -1 0 90");
			Assert.True(WaitFor(() => loaded.isActive, 300), "the cow's column never came in");
			Assert.Equal(EMovingState.Eating, loaded.movingState);
			loaded.GetDamage(new DamageInfo(1, EWeaponType.Hand, 0f, new DamageSource(game.playerTransform, game.playerManager)));
			Assert.Equal(EMovingState.Standing, loaded.movingState);
		}

		/// <summary>J26 (melee): the knife hits through its animation event for 8 sharp = 12; two taps
		/// kill a zombie, whose drop lands in the inventory with a toast; it fades and goes back to the
		/// pool.</summary>
		[Fact]
		public void Knife_KillsZombieByTable_DropToInventory_BackToPool()
		{
			var game = StartWorld(true, 7);
			var zombie = PlaceNpc(ENpcType.Zombie, 3, true);
			Run("click Item2");
			Run("touch 640 360");
			Assert.True(WaitFor(() => zombie.damageHandler.health < 20, 10), "no knife hit");
			Assert.Equal(8, (int)zombie.damageHandler.health);
			Commands.Step(10);
			Run("touch 640 360");
			Assert.True(WaitFor(() => zombie.dead, 10), "no second knife hit");
			Assert.Equal(EMovingState.Dead, zombie.movingState);
			Assert.Equal(1, game.playerManager.GetAmountItem(EBlockType.Meat));
			Assert.Contains("text Text \"+1\"", Run("screen"));

			Assert.True(WaitFor(() => !zombie.gameObject.activeSelf, 180), "the body never went away");
			Assert.DoesNotContain(zombie, game.npcManager.GetNpcsByType<CNpcBase>(false));

			// The iron knife (16 sharp = 24) and the iron axe (16) strike through their events too.
			foreach (var tool in new[] { EBlockType.IronKnife, EBlockType.IronAxe })
			{
				zombie = PlaceNpc(ENpcType.Zombie, 3, true);
				game.playerManager.AddItem(tool, 1, false);
				Select(tool.ToString());
				Run("touch 640 360");
				Assert.True(WaitFor(() => zombie.damageHandler.health < 20, 10), "no hit with " + tool);
				Assert.Equal(tool == EBlockType.IronAxe ? 4 : 0, (int)zombie.damageHandler.health);
			}

			// The bar follows a struck grass block looked at after another one of the same health.
			Commands.Step(10);
			Run("touch 640 360");
			Assert.True(WaitFor(() => !zombie.gameObject.activeSelf, 190), "the last zombie stayed");
			var camera = Kit.Get<Transform>(game.handItemController, "cameraPos");
			int y = game.world.GetHighestBlock(0, 2);
			var block = game.world.GetBlock(new CPosition3(0, y, 3), false);
			AimAt(camera, () => new Vector3(0, y + 0.5f, 2));
			AimAt(camera, () => new Vector3(0, y + 0.5f, 3));
			Run("touch 640 360");
			Assert.True(WaitFor(() => block.DamageHandler.health < 10, 20), "no hit on the block");
			Assert.Contains("text Text \"8 / 10\"", Run("screen"));
		}

		/// <summary>J26 (bow): a shot uses an arrow, which flies and sticks; a head hit does 5 x 3, a
		/// body hit 5; the ten arrows are reused; with none left the tooltip says so.</summary>
		[Fact]
		public void Bow_UsesArrows_HeadshotAndBodyHit_ArrowsReused_OutOfArrows()
		{
			var game = StartWorld(true, 7);
			var player = game.playerManager;
			var zombie = PlaceNpc(ENpcType.Zombie, 4, false);
			var arrows = Kit.Get<List<GameObject>>(game.handItemController, "arrows");
			var camera = Kit.Get<Transform>(game.handItemController, "cameraPos");
			Run("click Item4");

			// Aimed as a player would, with look drags: the crosshair on the middle of the head, once
			// the zombie has landed (it is put a little above the ground).
			var last = new Vector3(float.NaN, 0, 0);
			Assert.True(WaitFor(() => { var now = zombie.transform.position; bool still = now == last; last = now; return still; }, 60), "the zombie did not land");
			AimAt(camera, () => HitCollider(zombie, "Head").bounds.center);
			Assert.Equal("Head", ColliderOnCrosshair(game));
			Run("touch 640 360");
			Assert.Equal(29, player.GetAmountItem(EBlockType.Arrow));
			Assert.True(WaitFor(() => zombie.damageHandler.health < 20, 20), "the arrow missed");
			Assert.Equal(5, (int)zombie.damageHandler.health);
			Assert.Equal("Head", arrows[0].transform.parent.name);

			AimAt(camera, () => HitCollider(zombie, "Body").bounds.center);
			Assert.Equal("Body", ColliderOnCrosshair(game));
			Run("touch 640 360");
			Assert.True(WaitFor(() => zombie.dead, 20), "the second arrow missed");
			Assert.Equal(28, player.GetAmountItem(EBlockType.Arrow));
			Assert.False(arrows[0].activeSelf);

			// Nine more shots into the sky, then the eleventh takes the first arrow again.
			AimAt(camera, () => camera.position + game.playerTransform.forward + new Vector3(0, 1.5f, 0));
			Assert.Null(ColliderOnCrosshair(game));
			for (int shot = 3; shot <= 11; shot++)
			{
				Commands.Step(10);
				Run("touch 640 360");
			}
			Assert.Equal(10, arrows.Count);
			Commands.Step(5);
			Assert.True(arrows[0].activeSelf, "the first arrow was not reused");
			// The zombie's body goes back to the pool and leaves the reused arrow alone.
			Assert.True(WaitFor(() => !zombie.gameObject.activeSelf, 60), "the body never went away");
			Assert.True(arrows[0].activeSelf, "the dead zombie hid the reused arrow");
			Assert.Equal(19, player.GetAmountItem(EBlockType.Arrow));

			player.RemoveItem(EBlockType.Arrow, 19);
			Commands.Step(10);
			Run("touch 640 360");
			Commands.Step(2);
			Assert.Equal("Out of arrows", Kit.Get<Text>(game.tooltipController, "tooltipText").text);
		}

		/// <summary>J27: at zero health the game saves and shows the death menu; Respawn regenerates at
		/// the bed, keeps the inventory and resumes play.</summary>
		[Fact]
		public void Death_SavesAndShowsMenu_RespawnAtBedKeepsInventory()
		{
			var game = StartWorld(true, 7);
			var player = game.playerManager;
			var bed = PlaceBed(game, 4, 0);
			var zombie = PlaceNpc(ENpcType.Zombie, 3, true);
			string playerFile = Path.Combine(data, "Saves", "T", "player");
			Assert.False(File.Exists(playerFile));

			Assert.True(WaitFor(() => player.dead, 900), "the zombie did not kill the player");
			Commands.Step(2);
			Assert.Equal("DeathMenu", game.inGameManager.GetActualMenu());
			Assert.False(AdMobOf().bannerVisible);
			Assert.True(Poll(() => File.Exists(playerFile)), "nothing was saved at death");
			Assert.Contains("button ButtonRespawn", Run("screen"));

			Run("click ButtonRespawn");
			var loading = Kit.Get<CUILoadingScreen>(game, "loadingScreen");
			Assert.True(WaitFor(() => !loading.gameObject.activeSelf, 300), "the world was not regenerated");
			Assert.False(game.paused);
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			var p = game.playerTransform.position;
			Assert.True(new Vector2(p.x - bed.x, p.z - bed.z).magnitude <= 2.5f, "respawned at " + p + ", the bed is at " + bed);
			Assert.Equal(100, (int)player.damageHandler.health);
			Assert.Equal(30, player.GetAmountItem(EBlockType.Arrow));
			Assert.Equal(EBlockType.StoneBow, game.bottomBar.BackpackItems[3]);
			Assert.True(AdMobOf().bannerVisible);
		}

		/// <summary>J35: the compass's bed icon is hidden without a bed and sits at extents x angle / 180
		/// toward the last bed.</summary>
		[Fact]
		public void Compass_PointsAtLastBed()
		{
			var game = StartWorld(true, 7);
			var compass = UnityEngine.Object.FindObjectOfType<CCompass>();
			var icon = Kit.Get<GameObject>(compass, "bedIcon");
			Commands.Step(1);
			Assert.False(icon.activeSelf);
			Assert.Equal((180f + 14f) / 360f, compass.GetComponent<Renderer>().material.mainTextureOffset.x, 3);

			// A bed to the right (+x, the player looks along +z) is about 90 degrees: x near 0.25.
			PlaceBed(game, 5, 0);
			Commands.Step(1);
			Assert.True(icon.activeSelf);
			Assert.InRange(icon.transform.localPosition.x, 0.15f, 0.35f);

			PlaceBed(game, -5, 0);
			Commands.Step(1);
			Assert.InRange(icon.transform.localPosition.x, -0.35f, -0.15f);
		}

		/// <summary>J36: tooltips show one at a time, fading in and out.</summary>
		[Fact]
		public void Tooltips_QueueFadeInAndOut()
		{
			var game = StartWorld(true, 7);
			var tooltips = game.tooltipController;
			var text = Kit.Get<Text>(tooltips, "tooltipText");
			PlaceBed(game, 4, 0);
			tooltips.AddTooltip("Second", 1f);
			Assert.Equal(2, tooltips.QueueSize);

			Commands.Step(15);
			Assert.Equal("Respawn point was set.", text.text);
			Assert.Equal(1f, text.color.a, 2);
			Commands.Step(45);
			Assert.Equal("Respawn point was set.", text.text);
			Assert.True(WaitFor(() => text.text == "Second", 30), "the first tooltip stayed");
			Assert.Equal(0f, text.color.a, 2);
			Commands.Step(15);
			Assert.Equal(1f, text.color.a, 2);
			Assert.True(WaitFor(() => tooltips.QueueSize == 0, 60));
			Assert.Equal(0f, text.color.a, 2);
		}

		/// <summary>J37: the loading screen counts up while the world generates, the HUD comes back,
		/// and the FPS counter runs.</summary>
		[Fact]
		public void LoadingProgress_HudBack_FpsCounter()
		{
			StartHost(7);
			Run("click ButtonCreateNewWorld");
			Run("type InputWorldName T");
			Run("toggle ToggleCreative on");
			Run("click ButtonNewGame");
			var game = CInGameController.Instance;
			var loading = Kit.Get<CUILoadingScreen>(game, "loadingScreen");
			var progress = new List<string>();
			while (loading.gameObject.activeSelf && progress.Count < 600)
			{
				progress.Add(Kit.Get<Text>(loading, "progressText").text);
				Assert.DoesNotContain("button ButtonPause", Run("screen"));
				Run("wait 1");
			}
			Assert.False(loading.gameObject.activeSelf);
			Assert.Contains(progress, s => s != "0 %" && s.EndsWith(" %"));
			Assert.Contains("button ButtonPause", Run("screen"));
			Run("wait 31");
			Assert.Contains("text Fps \"30 FPS\"", Run("screen"));
		}

		/// <summary>J38: the banner hides under the menus and comes back; after the first play's minute
		/// and the minute between ads the commercial break counts down, pauses, shows the interstitial,
		/// logs the impression and resumes.</summary>
		[Fact]
		public void Ads_BannerFollowsMenus_CommercialBreakResumes()
		{
			var game = StartWorld(true, 7);
			Assert.True(AdMobOf().bannerVisible);
			Run("click ButtonPause");
			Assert.False(AdMobOf().bannerVisible);
			Run("click ButtonBackToGame");
			Assert.True(AdMobOf().bannerVisible);
			Run("click ButtonCraft");
			Assert.False(AdMobOf().bannerVisible);
			Run("click ButtonCrossBack");
			Assert.True(AdMobOf().bannerVisible);

			// The first play waits a minute, then the minute between ads: no break before two minutes.
			var breakScreen = game.commercialBreakScreen;
			Assert.False(WaitFor(() => breakScreen.gameObject.activeSelf, 3300), "a commercial break before two minutes");
			Assert.True(WaitFor(() => breakScreen.gameObject.activeSelf, 600), "no commercial break");
			Assert.True(game.paused);
			Assert.Contains("text Number \"2\"", Run("screen"));
			Assert.True(WaitFor(() => !breakScreen.gameObject.activeSelf, 90), "the break never ended");
			Assert.False(game.paused);
			Assert.Contains("GA event: AdImpression / AdMob", console.ToString());
		}

		/// <summary>J39: below max health the button shows; the ad gives 50 health and starts the 20 s
		/// cooldown; at full health it hides, and the next hit brings it back.</summary>
		[Fact]
		public void AdForHealth_Gives50_CooldownAndBackAfterNextHit()
		{
			var game = StartWorld(true, 7, 4);
			var player = game.playerManager;
			var zombie = PlaceNpc(ENpcType.Zombie, 3, true);
			Assert.True(WaitFor(() => player.damageHandler.health <= 45, 420), "not hurt enough");
			Run("click Item2");
			Run("touch 640 360");
			Commands.Step(10);
			Run("touch 640 360");
			Assert.True(WaitFor(() => zombie.dead, 10), "the zombie survived");
			Commands.Step(1);
			int health = player.damageHandler.health;

			Run("click ButtonAdHealth");
			Assert.Equal(health + 50, (int)player.damageHandler.health);
			Assert.Contains(AdButton + " (disabled)", Run("screen"));
			Run("wait 570");
			Assert.Contains(AdButton + " (disabled)", Run("screen"));
			Run("wait 45");
			Assert.Contains(AdButton + "\n", Run("screen").Replace("\r", ""));

			// A second ad fills the health: the button goes; the next hit brings it back, cooling down.
			Run("click ButtonAdHealth");
			Assert.Equal(100, (int)player.damageHandler.health);
			Assert.DoesNotContain(AdButton, Run("screen"));
			PlaceNpc(ENpcType.Zombie, 3, true);
			Assert.True(WaitFor(() => player.damageHandler.health < 100, 120), "no hit");
			Commands.Step(1);
			Assert.Contains(AdButton + " (disabled)", Run("screen"));

			// Killed while it cools down: after the respawn at the bed the next hit brings it back.
			PlaceBed(game, 4, 0);
			PlaceNpc(ENpcType.Zombie, 2, true);
			Assert.True(WaitFor(() => player.dead, 540), "not killed within the cooldown");
			Commands.Step(2);
			Run("click ButtonRespawn");
			Assert.True(WaitFor(() => !Kit.Get<CUILoadingScreen>(game, "loadingScreen").gameObject.activeSelf, 300), "no respawn");
			PlaceNpc(ENpcType.Zombie, 3, true);
			Assert.True(WaitFor(() => player.damageHandler.health < 100, 120), "no hit after the respawn");
			Commands.Step(1);
			Assert.Contains(AdButton + "\n", Run("screen").Replace("\r", ""));
		}

		const string AdButton = "button ButtonAdHealth \"Watch an ad\"";

		// ------------------------------------------------------------------ the rules under them

		/// <summary>The enemy damage handler (NPCs and the player): weapon factors, armour and its cap,
		/// immortality, the floor at zero, and the recorded source.</summary>
		[Fact]
		public void DamageHandler_WeaponFactorsArmourAndImmortality()
		{
			var h = new CDamageEnemyHandler(100, 100, 0);
			h.Damage(new DamageInfo(3, EWeaponType.Sharp));
			Assert.Equal(96, (int)h.health);
			h.Damage(new DamageInfo(1, EWeaponType.Shovel));
			Assert.Equal(95, (int)h.health);
			h.Damage(new DamageInfo(8, EWeaponType.Shovel));
			Assert.Equal(91, (int)h.health);
			h.GainArmor(150);
			Assert.Equal(100, (int)h.armor);
			h.Damage(new DamageInfo(10, EWeaponType.Hand));
			Assert.Equal(89, (int)h.health);
			h.LoseArmor(50);
			h.Damage(10);
			Assert.Equal(83, (int)h.health);
			h.Damage(500);
			Assert.Equal(0, (int)h.health);
			Assert.True(h.dead);

			var immortal = new CDamageEnemyHandler(100, 100, 0, true);
			immortal.Damage(new DamageInfo(50, EWeaponType.Axe));
			Assert.Equal(100, (int)immortal.health);
		}

		/// <summary>Spawn weights: enemies rise per day with the cyclic bonus and are surer at night;
		/// animals stay flat.</summary>
		[Fact]
		public void SpawnWeights_ByDayAndNight()
		{
			var zombie = CConfigGame.NPC.npcGeneratorData[ENpcType.Zombie];
			Assert.Equal(0.31f, zombie.GetProbability(true, 1), 3);
			Assert.Equal(1.01f, zombie.GetProbability(false, 1), 3);
			Assert.Equal(0.37f, zombie.GetProbability(true, 2), 3);
			Assert.Equal(0.36f, zombie.GetProbability(true, 6), 3);
			var sheep = CConfigGame.NPC.npcGeneratorData[ENpcType.Sheep];
			Assert.Equal(0.5f, sheep.GetProbability(true, 9), 3);
			Assert.Equal(0.5f, sheep.GetProbability(false, 9), 3);
		}

		/// <summary>Creative spawns animals only; refused spawns (no type, air below, overlap, the cap)
		/// leave no entry behind.</summary>
		[Fact]
		public void CreativeSpawnsFriendly_RefusedSpawnsLeaveNoEntry()
		{
			var game = StartWorld(false, 7);
			var manager = game.npcManager;
			var p = game.playerTransform.position;
			int x = (int)p.x + 3, z = (int)p.z + 3, top = game.world.GetHighestBlock(x, z);
			// A column whose top is ground, not a plant.
			while (game.world.GetBlock(new CPosition3(x, top, z), false).type != EBlockType.Grass)
				top = game.world.GetHighestBlock(++x, z);

			// Inside the ground: the overlap check destroys it at once.
			int before = manager.GetNpcsByType<CNpcBase>(false).Count();
			Assert.True(manager.GenerateNPC(ENpcType.Cow, new Vector3(x, top, z), false));
			Assert.Equal(before, manager.GetNpcsByType<CNpcBase>(false).Count());
			Assert.False(manager.GenerateNPC(ENpcType.None, new Vector3(x, top + 1, z)));
			Assert.False(manager.GenerateNPC(ENpcType.Cow, new Vector3(x, top + 5, z)));

			int cap = (int)Math.Round(0.35f * game.levelGenerator.totalChunksCount);
			for (int i = 0; i < 20; i++)
				manager.GenerateRandomNPC(new Vector3(x + i % 5, game.world.GetHighestBlock(x + i % 5, z + i / 5) + 1, z + i / 5));
			var all = manager.GetNpcsByType<CNpcBase>(false).ToList();
			Assert.Equal(cap, all.Count);
			Assert.All(all, n => Assert.Contains(n.typeOfNpc, new[] { ENpcType.Sheep, ENpcType.Horse, ENpcType.Cow }));
			Assert.False(manager.GenerateRandomNPC(new Vector3(x, top + 1, z)));
		}

		// ------------------------------------------------------------------ helpers

		/// <summary>An NPC on the surface dz ahead of the player (who looks along +z), facing the player
		/// or away.</summary>
		static CNpcBase PlaceNpc(ENpcType type, float dz, bool facePlayer)
		{
			var game = CInGameController.Instance;
			var p = game.playerTransform.position;
			int x = Mathf.RoundToInt(p.x), z = Mathf.RoundToInt(p.z + dz);
			var before = new HashSet<CNpcBase>(game.npcManager.GetNpcsByType(type, true));
			Assert.True(game.npcManager.GenerateNPC(type, new Vector3(x, game.world.GetHighestBlock(x, z) + 1, z), false));
			var npc = game.npcManager.GetNpcsByType(type, true).Single(n => !before.Contains(n));
			npc.SetLookingDirection(facePlayer ? p : p + new Vector3(0, 0, 100));
			return npc;
		}

		/// <summary>A bed put on the surface at (dx, dz) from the player, as building one does.</summary>
		static CPosition3 PlaceBed(CInGameController game, int dx, int dz)
		{
			var p = game.playerTransform.position;
			for (int i = 0; i < 5; i++)
			{
				int x = Mathf.RoundToInt(p.x) + dx, z = Mathf.RoundToInt(p.z) + dz + (i % 2 == 0 ? i / 2 : -(i + 1) / 2);
				var pos = new CPosition3(x, game.world.GetHighestBlock(x, z) + 1, z);
				if (game.world.CreateBlock(EBlockType.Bed, pos, new SDirectionInfo(EDirection.Front, EDirection.Front, ERotation.R0, ERotation.R0), ESource.PlayerOrNPC) != null)
					return pos;
			}
			throw new InvalidOperationException("no room for a bed near " + dx + ", " + dz);
		}

		/// <summary>Turns the view with look drags until the crosshair (the camera's forward) points at
		/// target (read anew after each drag). The turn a drag gives (the sensitivity option, the
		/// screen size) is felt from a first drag, as a player does; the rest is aimed from there.</summary>
		static void AimAt(Transform camera, Func<Vector3> target)
		{
			const float probe = 20f;
			Vector2 before = YawPitch(camera.forward);
			Run("look " + F(probe) + " " + F(probe));
			Vector2 after = YawPitch(camera.forward);
			float yawPerPixel = DeltaAngle(before.x, after.x) / probe, pitchPerPixel = (after.y - before.y) / probe;
			Assert.True(Mathf.Abs(yawPerPixel) > 0.001f && Mathf.Abs(pitchPerPixel) > 0.001f, "a look drag did not turn the view");
			for (int i = 0; i < 4; i++)
			{
				Vector2 now = YawPitch(camera.forward), want = YawPitch(target() - camera.position);
				float yaw = DeltaAngle(now.x, want.x), pitch = want.y - now.y;
				if (Mathf.Abs(yaw) < 0.05f && Mathf.Abs(pitch) < 0.05f)
					return;
				var drag = new Vector2(yaw / yawPerPixel, pitch / pitchPerPixel);
				// A drag too short to count as one is a tap, which would shoot: a small correction
				// goes as two drags, past the point and back.
				if (drag.magnitude < probe)
				{
					var past = drag.magnitude > 0.001f ? drag.normalized * probe : new Vector2(0, probe);
					Run("look " + F(drag.x + past.x) + " " + F(drag.y + past.y));
					drag = -past;
				}
				Run("look " + F(drag.x) + " " + F(drag.y));
			}
		}

		/// <summary>Yaw (about y, from +z toward +x) and pitch (up positive) of a direction, in degrees.</summary>
		static Vector2 YawPitch(Vector3 direction)
		{
			direction.Normalize();
			return new Vector2(Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, (float)Math.Asin(Mathf.Clamp(direction.y, -1f, 1f)) * Mathf.Rad2Deg);
		}

		/// <summary>b - a in degrees, wrapped to -180..180.</summary>
		static float DeltaAngle(float a, float b)
		{
			float d = (b - a) % 360f;
			return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
		}

		static string F(float f)
		{
			return f.ToString("0.####", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>The hit collider (Head or Body) of an NPC.</summary>
		static Collider HitCollider(CNpcBase npc, string name)
		{
			return npc.GetComponentsInChildren<CNpcCollider>().Single(c => c.name == name).GetComponent<Collider>();
		}

		/// <summary>The name of what an arrow would meet first along the crosshair from where the bow
		/// lets it go (null: nothing within 30 units).</summary>
		static string ColliderOnCrosshair(CInGameController game)
		{
			var from = Kit.Get<Transform>(game.handItemController, "arrowPos");
			var camera = Kit.Get<Transform>(game.handItemController, "cameraPos");
			RaycastHit hit;
			return Physics.Raycast(new Ray(from.position + from.forward, camera.forward), out hit, 30f, LayerMasks.ProjectileCollision, QueryTriggerInteraction.Ignore)
				? hit.collider.name : null;
		}

		static float Distance(CNpcBase npc, CInGameController game)
		{
			return Vector3.Distance(npc.transform.position, game.playerTransform.position);
		}

		static AdMob AdMobOf()
		{
			return Kit.Get<AdMob>(CCraftingDead.Instance.adController, "adMob");
		}
	}
}
