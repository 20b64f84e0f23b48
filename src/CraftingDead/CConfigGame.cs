/*
 * Static game constants grouped by nested type: NPC spawn chances and tables, player start values
 * and per-mode inventories, ads timing, day/night hours, default settings and world sizes. The NPC
 * tables are read by SNpcGeneratorData when working out spawn chances. The Creative, EditorPoi and
 * EditorMap inventories are built on first access from every EBlockType value and cached in a
 * static field, so all instances of the same class share one dictionary.
 */
using System;
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	public static class CConfigGame
	{
		public const int C_MAX_ARMOR = 100;
		public const int C_PREFS_VERSION = 6;	//	Verze ulozenych preferenci

		/// <summary>
		/// Spawn chances and limits for NPCs, with per-type generator data and the types listed
		/// under each category.
		/// </summary>
		public struct NPC
		{
			//	Friendly
			public const float C_NPC_HEADSHOT_MULTIPLIER = 3f;
			public const float C_NPC_PROBABILITY_PER_CHUNK = 0.15f;
			public const float C_NPC_PROBABILITY_PER_BLOCK = 0.0015f; // Pravdepodobnosť vygenerovania NPC v jednej bunke
			public const float C_MAX_NPC_COUNT_PER_CHUNK = 0.35f; // Limit na pocet NPC v jednom chunku
			public const float C_MIN_SPAWNING_DISTANCE_FROM_BED = 8f;
			public const float C_MIN_SPAWNING_DISTANCE_FROM_PLAYER = 8f;
			/// <summary>
			/// Set to int.MaxValue, so this constant puts no real cap on the NPC count.
			/// </summary>
			public const int C_LIMIT_NPC_COUNT = int.MaxValue;

			//	Enemy
			// Pravdepodobnost generovania nepriatelov za den - v kazdom dni je v pravdepodobnosti prirataka o 0.01 (additionalEnemyProbabilityEachDay)
			public static readonly float[] additionalEnemyProbabilityPerDay = { 0, 0.05f, 0.1f, 0.15f, 0.5f };
			/// <summary>
			/// GetProbability adds this times dayCount, plus the table entry at (dayCount − 1) % 5,
			/// so the table repeats every five days; day 5 adds 0.05 + 0.5 and day 6 adds 0.06 + 0.
			/// </summary>
			public const float additionalEnemyProbabilityEachDay = 0.01f;
			// Zvyseni visibility range pri noci, za kazdy den se do range soucitava hodnota.
			public static readonly float[] increaseEnemyVisibilityRangeAtNightPerDay = { 0.5f, 1, 1.1f, 1.2f, 2 };

			/// <summary>
			/// The friendly entries use the two-argument overload, which has pIsEnemy false, so
			/// their chance never rises with the days. For the enemies the third argument 1 is an
			/// int and cannot bind to bool, so the four-parameter overload is picked: day chance
			/// 0.3, night chance 1, pIsEnemy true.
			/// </summary>
			public static readonly Dictionary<ENpcType, SNpcGeneratorData> npcGeneratorData =
				new Dictionary<ENpcType, SNpcGeneratorData>(new ENpcTypeComparer())
			{
				// Friendly
				{ ENpcType.Sheep, new SNpcGeneratorData(1, 0.5f) },
				{ ENpcType.Horse, new SNpcGeneratorData(1, 0.5f) },
				{ ENpcType.Cow, new SNpcGeneratorData(1, 0.5f) },
				{ ENpcType.Chicken, new SNpcGeneratorData(1, 0.5f) },

				// Enemy
				{ ENpcType.Zombie, new SNpcGeneratorData(1, 0.3f, 1) },
				{ ENpcType.ZombieFatBoy, new SNpcGeneratorData(3, 0.3f, 1) },
				{ ENpcType.ZombieBasicPro, new SNpcGeneratorData(2, 0.3f, 1) },
				{ ENpcType.ZombieBee, new SNpcGeneratorData(6, 0.3f, 1) },
				{ ENpcType.ZombieSpider, new SNpcGeneratorData(10, 0.3f, 1) },
				{ ENpcType.FingerDog, new SNpcGeneratorData(1, 0.3f, 1) },
				{ ENpcType.Skeleton, new SNpcGeneratorData(8, 0.3f, 1) },
			};

			/// <summary>
			/// Lists the NPC types that belong to each category.
			/// </summary>
			public static readonly Dictionary<ENpcCategory, ENpcType[]> npcCategoriesData = new Dictionary<ENpcCategory, ENpcType[]>(new ENpcCategoryComparer())
			{
				{
					ENpcCategory.Friendly, new []
					{
						ENpcType.Sheep, ENpcType.Horse, ENpcType.Cow
					}
				},
				{
					ENpcCategory.Enemy, new []
					{
						ENpcType.Zombie, ENpcType.ZombieFatBoy, ENpcType.ZombieBasicPro, ENpcType.ZombieBee,
						ENpcType.ZombieSpider, ENpcType.FingerDog, ENpcType.Skeleton
					}
				}
			};
		}

		public struct Player
		{
			public const int C_START_HEALTH = 100;
			public const int C_START_ARMOR = 0;
			public const float C_DEFAULT_HAND_RANGE = 9f;
			public const float BUILD_RANGE = 9f;
			public const int C_BOTTOM_BAR_ITEM_COUNT = 5;
			public const int C_CRAFT_SOURCE_RANGE = 8;

			/// <summary>
			/// Survival starts with fixed item counts. backpackItems has five entries, the same as
			/// C_BOTTOM_BAR_ITEM_COUNT.
			/// </summary>
			public class SurvivalMode
			{
				public readonly Dictionary<EBlockType, SInventoryItem> inventoryItems =
					new Dictionary<EBlockType, SInventoryItem>(new EBlockTypeComparer())
				{
					{ EBlockType.Sand, new SInventoryItem(60) },
					{ EBlockType.StoneKnife, new SInventoryItem(1) },
					{ EBlockType.StoneBow, new SInventoryItem(1) },
					{ EBlockType.Arrow, new SInventoryItem(30) },
					{ EBlockType.StoneAxe, new SInventoryItem(1) },
					{ EBlockType.Ground, new SInventoryItem(50) },
					{ EBlockType.Torch, new SInventoryItem(8) },
					{ EBlockType.PlankBirch, new SInventoryItem(20) }
				};

				public readonly EBlockType[] backpackItems =
				{
					EBlockType.PlankBirch,
					EBlockType.StoneKnife,
					EBlockType.StoneAxe,
					EBlockType.StoneBow,
					EBlockType.Torch
				};
			}

			public class CreativeMode
			{
				public const int C_ITEM_COUNT = 99;

				/// <summary>
				/// The cache is static, so it is built once by the first getter call and then
				/// returned to every CreativeMode instance.
				/// </summary>
				private static Dictionary<EBlockType, SInventoryItem> _inventoryItems;
				public Dictionary<EBlockType, SInventoryItem> inventoryItems
				{
					get
					{
						if (_inventoryItems == null)
						{
							var inv = new Dictionary<EBlockType, SInventoryItem>(new EBlockTypeComparer());
							var enums = Enum.GetValues(typeof(EBlockType));

							foreach (EBlockType value in enums)
							{
								// Every enum value not in forbiddenBlocks gets 99, so Creative
								// leaves out None, Placeholder and DarkMaterial.
								if (Array.IndexOf(forbiddenBlocks, value) == -1)
								{
									inv.Add(value, new SInventoryItem(CreativeMode.C_ITEM_COUNT));
								}
							}
							_inventoryItems = inv;
						}
						return _inventoryItems;
					}
				}

				private static readonly EBlockType[] forbiddenBlocks =
				{
					EBlockType.None,
					EBlockType.Placeholder,
					EBlockType.DarkMaterial
				};

				public readonly EBlockType[] backpackItems =
				{
					EBlockType.StonePickAxe,
					EBlockType.GreyBrick,
					EBlockType.PlankBigOak,
					EBlockType.RedBrick,
					EBlockType.Stones
				};
			}

			public class EditorPoi
			{
				public const int C_ITEM_COUNT = 99;

				private static Dictionary<EBlockType, SInventoryItem> _inventoryItems;
				public Dictionary<EBlockType, SInventoryItem> inventoryItems
				{
					get
					{
						if (_inventoryItems == null)
						{
							var inv = new Dictionary<EBlockType, SInventoryItem>(new EBlockTypeComparer());
							var enums = Enum.GetValues(typeof(EBlockType));

							foreach (EBlockType value in enums)
							{
								// Unlike CreativeMode, only None and Placeholder are skipped here,
								// so DarkMaterial is in the editor inventory.
								if (value != EBlockType.None && value != EBlockType.Placeholder)
								{
									inv.Add(value, new SInventoryItem(EditorPoi.C_ITEM_COUNT));
								}
							}
							_inventoryItems = inv;
						}
						return _inventoryItems;
					}
				}

				public readonly EBlockType[] backpackItems =
				{
					EBlockType.StonePickAxe,
					EBlockType.GreyBrick,
					EBlockType.PlankBigOak,
					EBlockType.RedBrick,
					EBlockType.Stones
				};
			}

			public class EditorMap
			{
				public const int C_ITEM_COUNT = 99;

				/// <summary>
				/// Each nested class has its own static cache, so the EditorMap and EditorPoi
				/// inventories are built and held separately, even though they are filled the same
				/// way.
				/// </summary>
				private static Dictionary<EBlockType, SInventoryItem> _inventoryItems;
				public Dictionary<EBlockType, SInventoryItem> inventoryItems
				{
					get
					{
						if (_inventoryItems == null)
						{
							var inv = new Dictionary<EBlockType, SInventoryItem>(new EBlockTypeComparer());
							var enums = Enum.GetValues(typeof(EBlockType));

							foreach (EBlockType value in enums)
							{
								if (value != EBlockType.None && value != EBlockType.Placeholder)
								{
									inv.Add(value, new SInventoryItem(EditorMap.C_ITEM_COUNT));
								}
							}
							_inventoryItems = inv;
						}
						return _inventoryItems;
					}
				}

				public readonly EBlockType[] backpackItems =
				{
					EBlockType.StonePickAxe,
					EBlockType.GreyBrick,
					EBlockType.PlankBigOak,
					EBlockType.RedBrick,
					EBlockType.Stones
				};
			}
		}

		public struct Ads
		{
			public const float C_START_AFTER_TIME = 1f;
			public const float C_TIME_BETWEEN_ADS = 60f;
			public const float C_COMMERCIAL_BREAK_SCREEN_TIME = 2f;
			public const float C_TIME_BETWEEN_BUTTON_REACTIVATE = 20f;
			public const int C_AD_HEALTH_GAIN = 50;	//	O kolik HP zvedne reklama hracovi
		}

		public struct DayNight
		{
			/// <summary>
			/// The animation hours are set two hours before the matching switch: 5 before day at 7,
			/// and 19 before night at 21.
			/// </summary>
			public const int C_DAY_DURATION = 240;
			public const int C_DAY_START_HOUR = 7;	// Kdy zacina den
			public const int C_NIGHT_START_HOUR = 21; // Kdy zacina noc
			public const int C_DAY_ANIM_START_HOUR = 5;
			public const int C_NIGHT_ANIM_START_HOUR = 19;
		}

		public struct Settings
		{
			public const float C_DEFAULT_SENSITIVITY = 40;
			public const float C_DEFAULT_RENDER_DISTANCE = 50;
			public const bool C_DEFAULT_AUDIO_ENABLED = true;
			public const int C_DEFAULT_ARROW_COUNT = 10;

			public const float C_POINT_LIGHTS_INTENSITY = 2f;
			public const float C_POINT_LIGHTS_INTENSITY_MAX = 3f;
			public const float C_POINT_LIGHTS_RANGE = 15f;
			public const float C_POINT_LIGHTS_RANGE_MAX = 20f;
		}

		public struct World
		{
			/// <summary>
			/// The half size is 10 / 2.
			/// </summary>
			public const int C_CHUNK_SIZE = 10;
			public const int C_CHUNK_SIZE_HALF = 5;
			public const int C_MAX_CHUNKS_SIZE = 10000; // maximálna veľkosť
			public const int C_MAX_CHUNKS_HEIGHT = 64; // podlaha v chunku je sucasť vysky spolu
			/// <summary>
			/// 639 is 64 × 10 − 1, one less than the block height of C_MAX_CHUNKS_HEIGHT chunks of
			/// C_CHUNK_SIZE.
			/// </summary>
			public const int C_MAX_BLOCKS_HEIGHT = 639;
			public const int C_PREINSTANTIATED_CHUNKS_COUNT = 20;
			public const float C_GRASS_REGROW_TIME = 10f;
			public const CCraftingDead.EGameMode C_DEFAULT_GAME_MODE = CCraftingDead.EGameMode.SurvivalMode;
		}
	}

	public struct SPoiPosInfo
	{
		/// <summary>
		/// empty holds default values for both limits.
		/// </summary>
		public static readonly SPoiPosInfo empty = new SPoiPosInfo();

		public CPosition2 limitMin;
		public CPosition2 limitMax;

		public SPoiPosInfo(CPosition2 pLimitMin, CPosition2 pLimitMax)
		{
			limitMin = pLimitMin;
			limitMax = pLimitMax;
		}
	}
}
