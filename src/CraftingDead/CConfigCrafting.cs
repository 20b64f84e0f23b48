/*
 * Holds the game's crafting recipes and the category data that sorts them into tabs. The static
 * constructor fills two readonly dictionaries, both keyed by ECraftingCombo: one lists the
 * resources a single craft consumes, and the other gives the one product and produce time it
 * yields. A private, mutable categories table maps recipes to a tab, a required source and a
 * favorite flag. The query methods read that table, and SetCraftComboFavorite is the only member
 * that changes it after initialization. Recipes missing from categories fall back to Other, None
 * or false in the lookups. All of this state is static, so every caller shares the same tables and
 * favorite flags.
 */
using System;
using System.Collections.Generic;

namespace CraftingDead
{
	/// <summary>
	/// Pairs a block type with a count. It serves both for recipe inputs and, wrapped in
	/// SCraftingProduct, for recipe outputs. Tool upgrades list a lower-tier tool here as an input,
	/// so tools, bowls and placeable blocks all share the EBlockType values.
	/// </summary>
	public struct SCraftingResource
	{
		public EBlockType blockType;
		/// <summary>
		/// For inputs this is the amount one craft consumes; for products it is the amount one
		/// craft yields. Nothing in this class checks it for zero or negative values.
		/// </summary>
		public int amount;

		public SCraftingResource(EBlockType pBlockType, int pAmount)
		{
			this.blockType = pBlockType;
			this.amount = pAmount;
		}

		/// <summary>
		/// Builds an empty resource: block type None and amount 0.
		/// </summary>
		public SCraftingResource(int p)
		{
			this.blockType = EBlockType.None;
			this.amount = 0;
		}
	}

	/// <summary>
	/// Describes the result of one craft: a single resource entry with its amount, plus the time
	/// the craft takes. Each combo in craftingCombosProducts maps to exactly one of these, so a
	/// recipe yields one block type.
	/// </summary>
	public struct SCraftingProduct
	{
		public SCraftingResource product;
		/// <summary>
		/// The tables here use whole numbers from 3, for the generic plank recipes, up to 80, for
		/// DiaPickAxe. Within a tool chain the value rises with tier.
		/// </summary>
		public float produceTime;

		public SCraftingProduct(SCraftingResource pProduct, float pProduceTime)
		{
			this.product = pProduct;
			this.produceTime = pProduceTime;
		}

		/// <summary>
		/// Leaves the produce time at 0. The product table in this class always uses the
		/// two-argument overload instead.
		/// </summary>
		public SCraftingProduct(SCraftingResource pProduct)
		{
			this.product = pProduct;
			this.produceTime = 0f;
		}
	}

	/// <summary>
	/// Describes where a recipe appears in the crafting lists: its tab, the source it needs and
	/// whether it counts as a favorite. Because this is a struct, a value read from the categories
	/// dictionary is a separate copy, and changing it has no effect until it is stored back.
	/// </summary>
	public struct SCraftingCategory
	{
		public ECraftingTab tab;
		/// <summary>
		/// A stored value of None acts as a wildcard in Compare, so that recipe matches a query for
		/// any source.
		/// </summary>
		public ECraftingSource source;
		/// <summary>
		/// Set to true for the tool and weapon entries in the table. SetCraftComboFavorite can
		/// change it at run time.
		/// </summary>
		public bool isFavorite;


		public SCraftingCategory(ECraftingTab pCraftingTab, ECraftingSource pSource, bool pIsFavorite = false)
		{
			tab = pCraftingTab;
			source = pSource;
			isFavorite = pIsFavorite;
		}

		/// <summary>
		/// The match is one-sided: this is the stored category and pCategory is the query. Tabs
		/// must be equal. A stored source of None matches any queried source, while any other
		/// stored source must equal the queried one. The favorite flags are compared only when
		/// pControlFavorite is true. Example: stored Torch (Block, None) matches a query of (Block,
		/// Furnace), but stored HalfStone01 (Block, Furnace) does not match a query of (Block,
		/// None).
		/// </summary>
		public bool Compare(SCraftingCategory pCategory, bool pControlFavorite = false)
		{
			return (pCategory.tab == this.tab) && (this.source == ECraftingSource.None || pCategory.source == this.source) && (!pControlFavorite || this.isFavorite == pCategory.isFavorite);
		}
	}

	/// <summary>
	/// Static field initializers run before the static constructor body, so categories is filled
	/// before the two recipe tables are built. The whole type finishes initializing before any
	/// member can be read.
	/// </summary>
	public static class CConfigCrafting
	{
		/// <summary>
		/// Every resource listed for a key is consumed by one craft of that recipe. The field is
		/// assigned once, in the static constructor; readonly fixes only the reference, not the
		/// dictionary contents or the arrays inside it.
		/// </summary>
		public static readonly Dictionary<ECraftingCombo, SCraftingResource[]> craftingCombosResources;
		/// <summary>
		/// Read under the same key as craftingCombosResources, since inputs and output are stored
		/// apart. Its keys are also what GetAllItems returns.
		/// </summary>
		public static readonly Dictionary<ECraftingCombo, SCraftingProduct> craftingCombosProducts;

		#region CategoryAss
		/// <summary>
		/// Backs every category query and uses ECraftingComboComparer to match keys. The collection
		/// initializer calls Add, so listing a combo twice throws during type initialization and
		/// leaves the class unusable. A recipe left out of this table still has inputs and a
		/// product, but the lookups below return their defaults for it; Glass02 is such a recipe.
		/// </summary>
		static Dictionary<ECraftingCombo, SCraftingCategory> categories = new Dictionary<ECraftingCombo, SCraftingCategory>(new ECraftingComboComparer())
		{
			#region Block
			// Wood
			{ ECraftingCombo.PlankWood01, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.PlankWood02, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.PlankWood03, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.PlankWood04, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.PlankWood05, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			// Stair
			{ ECraftingCombo.StairStone01, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.StairBigOak, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.StairStoneBrick, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.StairBirch, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.StairMossy, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			// Plank
			{ ECraftingCombo.PlankBigOak01, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.PlankBirch01, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.PlankJungle01, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.PlankOak01, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.PlankSpruce01, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			// Stone
			{ ECraftingCombo.StoneBrick01, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			// Door
			{ ECraftingCombo.Door01, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.Door02, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			// Bed
			{ ECraftingCombo.Bed01, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			// BlockPlace
			{ ECraftingCombo.CraftingTable, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.Chest, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.Furnace, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.Bookshelf, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.WoodLadder, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			// Fence
			{ ECraftingCombo.Fence01, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			#endregion
			#region Food
			{ ECraftingCombo.BowlEmpty, new SCraftingCategory( ECraftingTab.Food, ECraftingSource.None) },
			{ ECraftingCombo.BowlMushroom, new SCraftingCategory( ECraftingTab.Food, ECraftingSource.None) },
			#endregion
			#region Armor
			#endregion
			#region Utility
			{ ECraftingCombo.Torch, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.None) },
			{ ECraftingCombo.StoneHammer01, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.IronHammer, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.GoldHammer, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.DiaHammer, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			#endregion
			#region Weapon
			{ ECraftingCombo.StoneKnife, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.IronKnife, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.GoldKnife, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.DiaKnife, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.StoneSpear, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.IronSpear, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.GoldSpear, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.DiaSpear, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.StonePickAxe01, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.IronPickAxe, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.GoldPickAxe, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.DiaPickAxe, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.StoneShovel01, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.IronShovel, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.GoldShovel, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.DiaShovel, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.StoneAxe01, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.IronAxe, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.GoldAxe, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.DiaAxe, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.StoneBow, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.IronBow, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.GoldBow, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.DiaBow, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.Arrow01, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			{ ECraftingCombo.WoodSpikes01, new SCraftingCategory( ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
			#endregion
			#region Furnace
			{ ECraftingCombo.HalfStone01, new SCraftingCategory( ECraftingTab.Block, ECraftingSource.Furnace) },
			#endregion
		};
		#endregion

		#region Category Methods
		/// <summary>
		/// Takes its keys from the product table, not from categories, so the result includes
		/// recipes with no category entry, such as Glass02. The list is a new copy, so callers can
		/// change it without touching the table. Its order follows dictionary enumeration, which
		/// Dictionary does not guarantee.
		/// </summary>
		public static List<ECraftingCombo> GetAllItems()
		{
			return new List<ECraftingCombo>(CConfigCrafting.craftingCombosProducts.Keys);
		}

		/// <summary>
		/// Scans the whole categories table and keeps each combo whose stored category matches the
		/// query. Favorite flags are ignored here because Compare is called with pControlFavorite
		/// at its default of false. A query for the Favorite tab returns an empty list, since no
		/// stored entry has that tab; CheckCraftComboTab is where Favorite is handled.
		/// </summary>
		public static List<ECraftingCombo> GetItemsByCategory(SCraftingCategory pCategory)
		{
			List<ECraftingCombo> items = new List<ECraftingCombo>();

			foreach (var keyValuePair in CConfigCrafting.categories)
			{
				// Compare is called on the stored value with the query as its argument, which
				// makes a stored source of None the wildcard. Swapping the two would instead make
				// a query of None match only stored None entries and would drop the tools that
				// need a CraftingTable.
				if (keyValuePair.Value.Compare(pCategory))
				{
					items.Add(keyValuePair.Key);
				}
			}

			return items;
		}

		/// <summary>
		/// Returns the stored tab, or Other when the combo has no category entry; Glass02, for
		/// example, gives Other.
		/// </summary>
		public static ECraftingTab GetComboCategoryTab(ECraftingCombo pCraftCombo)
		{
			SCraftingCategory category;
		
			if (CConfigCrafting.categories.TryGetValue(pCraftCombo, out category))
			{
				return category.tab;
			}

			return ECraftingTab.Other;
		}

		/// <summary>
		/// Treats Favorite as a virtual tab made of the entries whose isFavorite is set. Example:
		/// StoneKnife is true for Weapon, and also for Favorite while its flag stays true; Torch is
		/// true only for Block. Combos without an entry give false for every tab.
		/// </summary>
		public static bool CheckCraftComboTab(ECraftingCombo pCraftCombo, ECraftingTab pTab)
		{
			SCraftingCategory category;

			if (CConfigCrafting.categories.TryGetValue(pCraftCombo, out category))
			{
				return category.tab == pTab || (category.isFavorite && pTab == ECraftingTab.Favorite);
			}

			return false;
		}

		/// <summary>
		/// Unknown combos return None, the same value as a stored None source, so callers cannot
		/// tell the two apart from this result alone.
		/// </summary>
		public static ECraftingSource GetComboSource(ECraftingCombo pCraftCombo)
		{
			SCraftingCategory category;

			if (CConfigCrafting.categories.TryGetValue(pCraftCombo, out category))
			{
				return category.source;
			}

			return ECraftingSource.None;
		}

		/// <summary>
		/// Returns the current flag, including any change made by SetCraftComboFavorite; combos
		/// without an entry read as false.
		/// </summary>
		public static bool GetComboFavoriteInfo(ECraftingCombo pCraftCombo)
		{
			SCraftingCategory category;

			if (CConfigCrafting.categories.TryGetValue(pCraftCombo, out category))
			{
				return category.isFavorite;
			}

			return false;
		}

		/// <summary>
		/// Changes the flag in the shared static table, so every later query in this class sees the
		/// new value. Combos with no category entry are ignored, not added. The change lives only
		/// in memory; nothing here stores it.
		/// </summary>
		public static void SetCraftComboFavorite(ECraftingCombo pCraftCombo, bool pFavoriteState)
		{
			SCraftingCategory category;

			if (CConfigCrafting.categories.TryGetValue(pCraftCombo, out category))
			{
				category.isFavorite = pFavoriteState;
				// TryGetValue returned a copy of the struct, so without this write-back the flag
				// set on the line above would be lost.
				CConfigCrafting.categories[pCraftCombo] = category;
			}
		}

		#endregion

		/// <summary>
		/// Builds each recipe table in a local and assigns the readonly field only once that table
		/// is complete. Add throws on a key that is already present, so listing a recipe twice in
		/// either table fails type initialization. A recipe change must be made in both tables
		/// under the same combo key, because inputs and output are stored separately.
		/// </summary>
		static CConfigCrafting()
		{
			// Uses the same comparer as categories, so all three tables match keys the same way.
			Dictionary<ECraftingCombo, SCraftingResource[]> resources = new Dictionary<ECraftingCombo, SCraftingResource[]>(new ECraftingComboComparer());

			#region Glass
			// Two Sand make one Glass. Glass02 has no category entry, so it shows up through
			// GetAllItems but never through GetItemsByCategory.
			resources.Add(ECraftingCombo.Glass02, new SCraftingResource[] { new SCraftingResource(EBlockType.Sand, 2) });
			#endregion
			#region Plank
			// PlankWood01 to PlankWood05 each turn one log of a different tree into the generic
			// PlankWood that most tools and blocks consume, so any tree type can feed those
			// recipes. For example, StoneShovel01 needs 4 PlankWood: two of these crafts, two
			// logs, and 3 + 3 = 6 of produce time.
			resources.Add(ECraftingCombo.PlankWood01, new SCraftingResource[] { new SCraftingResource(EBlockType.Birch, 1) });
			resources.Add(ECraftingCombo.PlankWood02, new SCraftingResource[] { new SCraftingResource(EBlockType.BigOak, 1) });
			resources.Add(ECraftingCombo.PlankWood03, new SCraftingResource[] { new SCraftingResource(EBlockType.Spruce, 1) });
			resources.Add(ECraftingCombo.PlankWood04, new SCraftingResource[] { new SCraftingResource(EBlockType.Oak, 1) });
			resources.Add(ECraftingCombo.PlankWood05, new SCraftingResource[] { new SCraftingResource(EBlockType.TreeJungle, 1) });
			// The species plank recipes take 4 logs and yield species-specific plank types, which
			// are separate from PlankWood. Of these, only PlankBigOak and PlankBirch are used as
			// inputs, by the matching stair recipes below.
			resources.Add(ECraftingCombo.PlankBirch01, new SCraftingResource[] { new SCraftingResource(EBlockType.Birch, 4) });
			resources.Add(ECraftingCombo.PlankBigOak01, new SCraftingResource[] { new SCraftingResource(EBlockType.BigOak, 4) });
			resources.Add(ECraftingCombo.PlankSpruce01, new SCraftingResource[] { new SCraftingResource(EBlockType.Spruce, 4) });
			resources.Add(ECraftingCombo.PlankOak01, new SCraftingResource[] { new SCraftingResource(EBlockType.Oak, 4) });
			resources.Add(ECraftingCombo.PlankJungle01, new SCraftingResource[] { new SCraftingResource(EBlockType.TreeJungle, 4) });
			#endregion
			#region Stair and Half
			// Four Stones make one StoneBrick, which in turn is the input for StairStoneBrick.
			resources.Add(ECraftingCombo.StoneBrick01, new SCraftingResource[] { new SCraftingResource(EBlockType.Stones, 4) });
			resources.Add(ECraftingCombo.StairStone01, new SCraftingResource[] { new SCraftingResource(EBlockType.Stones, 1) });
			resources.Add(ECraftingCombo.StairBigOak, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankBigOak, 1) });
			resources.Add(ECraftingCombo.StairStoneBrick, new SCraftingResource[] { new SCraftingResource(EBlockType.StoneBrick, 1) });
			resources.Add(ECraftingCombo.StairBirch, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankBirch, 1) });
			resources.Add(ECraftingCombo.StairMossy, new SCraftingResource[] { new SCraftingResource(EBlockType.StoneBrickMossy, 1) });
			// HalfStone01 costs the same single Stones as StairStone01. It is the only category
			// entry with source Furnace, so it matches only queries whose source is Furnace.
			resources.Add(ECraftingCombo.HalfStone01, new SCraftingResource[] { new SCraftingResource(EBlockType.Stones, 1) });
			#endregion
			#region Shovel
			// In each tool chain, the stone tier uses raw Stones, and every higher tier consumes
			// one tool of the tier below plus planks. Building a DiaShovel from nothing therefore
			// takes four crafts, 1 Stones and 16 PlankWood, with produce times of 10 + 15 + 20 +
			// 40 = 85.
			resources.Add(ECraftingCombo.StoneShovel01, new SCraftingResource[] { new SCraftingResource(EBlockType.Stones, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.IronShovel, new SCraftingResource[] { new SCraftingResource(EBlockType.StoneShovel, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.GoldShovel, new SCraftingResource[] { new SCraftingResource(EBlockType.IronShovel, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.DiaShovel, new SCraftingResource[] { new SCraftingResource(EBlockType.GoldShovel, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			#endregion
			#region Knife
			resources.Add(ECraftingCombo.StoneKnife, new SCraftingResource[] { new SCraftingResource(EBlockType.Stones, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.IronKnife, new SCraftingResource[] { new SCraftingResource(EBlockType.StoneKnife, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.GoldKnife, new SCraftingResource[] { new SCraftingResource(EBlockType.IronKnife, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.DiaKnife, new SCraftingResource[] { new SCraftingResource(EBlockType.GoldKnife, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			#endregion
			#region Spear
			// The stone spear takes 2 Stones, while the other stone tools in this section with 4
			// planks take 1.
			resources.Add(ECraftingCombo.StoneSpear, new SCraftingResource[] { new SCraftingResource(EBlockType.Stones, 2), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.IronSpear, new SCraftingResource[] { new SCraftingResource(EBlockType.StoneSpear, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.GoldSpear, new SCraftingResource[] { new SCraftingResource(EBlockType.IronSpear, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.DiaSpear, new SCraftingResource[] { new SCraftingResource(EBlockType.GoldSpear, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			#endregion
			#region Axe
			resources.Add(ECraftingCombo.StoneAxe01, new SCraftingResource[] { new SCraftingResource(EBlockType.Stones, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.IronAxe, new SCraftingResource[] { new SCraftingResource(EBlockType.StoneAxe, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.GoldAxe, new SCraftingResource[] { new SCraftingResource(EBlockType.IronAxe, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.DiaAxe, new SCraftingResource[] { new SCraftingResource(EBlockType.GoldAxe, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			#endregion
			#region Pick Axe
			// Pick axes need 2 Stones but only 2 PlankWood per tier. A DiaPickAxe from nothing
			// takes 2 Stones and 8 PlankWood, with produce times of 20 + 30 + 40 + 80 = 170.
			resources.Add(ECraftingCombo.StonePickAxe01, new SCraftingResource[] { new SCraftingResource(EBlockType.Stones, 2), new SCraftingResource(EBlockType.PlankWood, 2) });
			resources.Add(ECraftingCombo.IronPickAxe, new SCraftingResource[] { new SCraftingResource(EBlockType.StonePickAxe, 1), new SCraftingResource(EBlockType.PlankWood, 2) });
			resources.Add(ECraftingCombo.GoldPickAxe, new SCraftingResource[] { new SCraftingResource(EBlockType.IronPickAxe, 1), new SCraftingResource(EBlockType.PlankWood, 2) });
			resources.Add(ECraftingCombo.DiaPickAxe, new SCraftingResource[] { new SCraftingResource(EBlockType.GoldPickAxe, 1), new SCraftingResource(EBlockType.PlankWood, 2) });
			#endregion
			#region Hammer
			resources.Add(ECraftingCombo.StoneHammer01, new SCraftingResource[] { new SCraftingResource(EBlockType.Stones, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.IronHammer, new SCraftingResource[] { new SCraftingResource(EBlockType.StoneHammer, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.GoldHammer, new SCraftingResource[] { new SCraftingResource(EBlockType.IronHammer, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			resources.Add(ECraftingCombo.DiaHammer, new SCraftingResource[] { new SCraftingResource(EBlockType.GoldHammer, 1), new SCraftingResource(EBlockType.PlankWood, 4) });
			#endregion
			#region Bow
			// The bow chain starts from planks alone. Every tier adds 5 PlankWood, so a DiaBow
			// from nothing costs 20 PlankWood.
			resources.Add(ECraftingCombo.StoneBow, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 5) });
			resources.Add(ECraftingCombo.IronBow, new SCraftingResource[] { new SCraftingResource(EBlockType.StoneBow, 1), new SCraftingResource(EBlockType.PlankWood, 5) });
			resources.Add(ECraftingCombo.GoldBow, new SCraftingResource[] { new SCraftingResource(EBlockType.IronBow, 1), new SCraftingResource(EBlockType.PlankWood, 5) });
			resources.Add(ECraftingCombo.DiaBow, new SCraftingResource[] { new SCraftingResource(EBlockType.GoldBow, 1), new SCraftingResource(EBlockType.PlankWood, 5) });
			#endregion
			#region Arrow
			resources.Add(ECraftingCombo.Arrow01, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 1) });
			#endregion
			#region Misc
			resources.Add(ECraftingCombo.WoodSpikes01, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 1) });
			resources.Add(ECraftingCombo.Bed01, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 1) });
			// Door01 and Door02 each yield one door block, but they consume 50 and 5 PlankWood
			// respectively.
			resources.Add(ECraftingCombo.Door01, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 50) });
			resources.Add(ECraftingCombo.Door02, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 5) });
			resources.Add(ECraftingCombo.CraftingTable, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 5) });
			resources.Add(ECraftingCombo.Chest, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 10) });
			// The furnace is the one block in this section built from Stones, not PlankWood.
			resources.Add(ECraftingCombo.Furnace, new SCraftingResource[] { new SCraftingResource(EBlockType.Stones, 5) });
			resources.Add(ECraftingCombo.Bookshelf, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 5) });
			resources.Add(ECraftingCombo.WoodLadder, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 5) });
			resources.Add(ECraftingCombo.Fence01, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 2) });
			#endregion
			#region Food
			// One PlankWood makes one empty bowl.
			resources.Add(ECraftingCombo.BowlEmpty, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 1) });
			// This needs the output of BowlEmpty, so the empty bowl must be crafted first.
			resources.Add(ECraftingCombo.BowlMushroom, new SCraftingResource[] { new SCraftingResource(EBlockType.BowlEmpty, 1), new SCraftingResource(EBlockType.Leafs1, 6) });
			#endregion

			#region Torch
			resources.Add(ECraftingCombo.Torch, new SCraftingResource[] { new SCraftingResource(EBlockType.PlankWood, 5) });
			#endregion

			// Assigned only after every input list has been added.
			craftingCombosResources = resources;

			// Built the same way as the input table. Each key here pairs with the entry of the
			// same key in craftingCombosResources.
			Dictionary<ECraftingCombo, SCraftingProduct> products = new Dictionary<ECraftingCombo, SCraftingProduct>(new ECraftingComboComparer());

			#region Glass
			products.Add(ECraftingCombo.Glass02, new SCraftingProduct(new SCraftingResource(EBlockType.Glass, 1), 5));
			#endregion
			#region Plank
			// At a produce time of 3, the generic plank recipes are the quickest crafts in either
			// table.
			products.Add(ECraftingCombo.PlankWood01, new SCraftingProduct(new SCraftingResource(EBlockType.PlankWood, 2), 3));
			products.Add(ECraftingCombo.PlankWood02, new SCraftingProduct(new SCraftingResource(EBlockType.PlankWood, 2), 3));
			products.Add(ECraftingCombo.PlankWood03, new SCraftingProduct(new SCraftingResource(EBlockType.PlankWood, 2), 3));
			products.Add(ECraftingCombo.PlankWood04, new SCraftingProduct(new SCraftingResource(EBlockType.PlankWood, 2), 3));
			products.Add(ECraftingCombo.PlankWood05, new SCraftingProduct(new SCraftingResource(EBlockType.PlankWood, 2), 3));
			// The species plank recipes take 5 each and yield 4 planks.
			products.Add(ECraftingCombo.PlankBirch01, new SCraftingProduct(new SCraftingResource(EBlockType.PlankBirch, 4), 5));
			products.Add(ECraftingCombo.PlankBigOak01, new SCraftingProduct(new SCraftingResource(EBlockType.PlankBigOak, 4), 5));
			products.Add(ECraftingCombo.PlankOak01, new SCraftingProduct(new SCraftingResource(EBlockType.PlankOak, 4), 5));
			products.Add(ECraftingCombo.PlankJungle01, new SCraftingProduct(new SCraftingResource(EBlockType.PlankJungle, 4), 5));
			products.Add(ECraftingCombo.PlankSpruce01, new SCraftingProduct(new SCraftingResource(EBlockType.PlankSpruce, 4), 5));
			#endregion
			#region Stair and Half
			// Each stair and half recipe yields one block for one input block, with a produce time
			// of 5.
			products.Add(ECraftingCombo.StairStone01, new SCraftingProduct(new SCraftingResource(EBlockType.StairStone, 1), 5));
			products.Add(ECraftingCombo.StairBigOak, new SCraftingProduct(new SCraftingResource(EBlockType.StairBigOak, 1), 5));
			products.Add(ECraftingCombo.StairStoneBrick, new SCraftingProduct(new SCraftingResource(EBlockType.StairStoneBrick, 1), 5));
			products.Add(ECraftingCombo.StairBirch, new SCraftingProduct(new SCraftingResource(EBlockType.StairBirch, 1), 5));
			products.Add(ECraftingCombo.StairMossy, new SCraftingProduct(new SCraftingResource(EBlockType.StairStoneBrickMossy, 1), 5));
			products.Add(ECraftingCombo.HalfStone01, new SCraftingProduct(new SCraftingResource(EBlockType.HalfStone, 1), 5));
			#endregion
			#region Shovel
			// In every tool chain the diamond tier takes twice the gold tier's time; for shovels
			// that is 20 to 40, and for pick axes 40 to 80.
			products.Add(ECraftingCombo.StoneShovel01, new SCraftingProduct(new SCraftingResource(EBlockType.StoneShovel, 1), 10));
			products.Add(ECraftingCombo.IronShovel, new SCraftingProduct(new SCraftingResource(EBlockType.IronShovel, 1), 15));
			products.Add(ECraftingCombo.GoldShovel, new SCraftingProduct(new SCraftingResource(EBlockType.GoldShovel, 1), 20));
			products.Add(ECraftingCombo.DiaShovel, new SCraftingProduct(new SCraftingResource(EBlockType.DiaShovel, 1), 40));
			#endregion
			#region Knife
			products.Add(ECraftingCombo.StoneKnife, new SCraftingProduct(new SCraftingResource(EBlockType.StoneKnife, 1), 10));
			products.Add(ECraftingCombo.IronKnife, new SCraftingProduct(new SCraftingResource(EBlockType.IronKnife, 1), 15));
			products.Add(ECraftingCombo.GoldKnife, new SCraftingProduct(new SCraftingResource(EBlockType.GoldKnife, 1), 20));
			products.Add(ECraftingCombo.DiaKnife, new SCraftingProduct(new SCraftingResource(EBlockType.DiaKnife, 1), 40));
			#endregion
			#region Spear
			products.Add(ECraftingCombo.StoneSpear, new SCraftingProduct(new SCraftingResource(EBlockType.StoneSpear, 1), 15));
			products.Add(ECraftingCombo.IronSpear, new SCraftingProduct(new SCraftingResource(EBlockType.IronSpear, 1), 20));
			products.Add(ECraftingCombo.GoldSpear, new SCraftingProduct(new SCraftingResource(EBlockType.GoldSpear, 1), 30));
			products.Add(ECraftingCombo.DiaSpear, new SCraftingProduct(new SCraftingResource(EBlockType.DiaSpear, 1), 60));
			#endregion
			#region Axe
			products.Add(ECraftingCombo.StoneAxe01, new SCraftingProduct(new SCraftingResource(EBlockType.StoneAxe, 1), 15));
			products.Add(ECraftingCombo.IronAxe, new SCraftingProduct(new SCraftingResource(EBlockType.IronAxe, 1), 20));
			products.Add(ECraftingCombo.GoldAxe, new SCraftingProduct(new SCraftingResource(EBlockType.GoldAxe, 1), 30));
			products.Add(ECraftingCombo.DiaAxe, new SCraftingProduct(new SCraftingResource(EBlockType.DiaAxe, 1), 60));
			#endregion
			#region Pick Axe
			products.Add(ECraftingCombo.StonePickAxe01, new SCraftingProduct(new SCraftingResource(EBlockType.StonePickAxe, 1), 20));
			products.Add(ECraftingCombo.IronPickAxe, new SCraftingProduct(new SCraftingResource(EBlockType.IronPickAxe, 1), 30));
			products.Add(ECraftingCombo.GoldPickAxe, new SCraftingProduct(new SCraftingResource(EBlockType.GoldPickAxe, 1), 40));
			products.Add(ECraftingCombo.DiaPickAxe, new SCraftingProduct(new SCraftingResource(EBlockType.DiaPickAxe, 1), 80));
			#endregion
			#region Hammer
			products.Add(ECraftingCombo.StoneHammer01, new SCraftingProduct(new SCraftingResource(EBlockType.StoneHammer, 1), 15));
			products.Add(ECraftingCombo.IronHammer, new SCraftingProduct(new SCraftingResource(EBlockType.IronHammer, 1), 20));
			products.Add(ECraftingCombo.GoldHammer, new SCraftingProduct(new SCraftingResource(EBlockType.GoldHammer, 1), 30));
			products.Add(ECraftingCombo.DiaHammer, new SCraftingProduct(new SCraftingResource(EBlockType.DiaHammer, 1), 60));
			#endregion
			#region Bow
			products.Add(ECraftingCombo.StoneBow, new SCraftingProduct(new SCraftingResource(EBlockType.StoneBow, 1), 15));
			products.Add(ECraftingCombo.IronBow, new SCraftingProduct(new SCraftingResource(EBlockType.IronBow, 1), 20));
			products.Add(ECraftingCombo.GoldBow, new SCraftingProduct(new SCraftingResource(EBlockType.GoldBow, 1), 30));
			products.Add(ECraftingCombo.DiaBow, new SCraftingProduct(new SCraftingResource(EBlockType.DiaBow, 1), 60));
			#endregion
			#region Arrow
			// One arrow per craft, so each arrow costs one PlankWood.
			products.Add(ECraftingCombo.Arrow01, new SCraftingProduct(new SCraftingResource(EBlockType.Arrow, 1), 5));
			#endregion
			#region Misc
			products.Add(ECraftingCombo.WoodSpikes01, new SCraftingProduct(new SCraftingResource(EBlockType.WoodSpikes, 1), 5));
			products.Add(ECraftingCombo.StoneBrick01, new SCraftingProduct(new SCraftingResource(EBlockType.StoneBrick, 1), 5));
			products.Add(ECraftingCombo.Bed01, new SCraftingProduct(new SCraftingResource(EBlockType.Bed, 1), 5));
			products.Add(ECraftingCombo.BowlEmpty, new SCraftingProduct(new SCraftingResource(EBlockType.BowlEmpty, 1), 5));
			products.Add(ECraftingCombo.BowlMushroom, new SCraftingProduct(new SCraftingResource(EBlockType.BowlMushroom, 1), 5));
			#endregion
			#region Torch
			products.Add(ECraftingCombo.Torch, new SCraftingProduct(new SCraftingResource(EBlockType.Torch, 1), 5));
			#endregion
			#region Block
			// Placeable blocks: CraftingTable, Chest and Furnace take 10 each, and Bookshelf is
			// the slowest in this section at 15.
			products.Add(ECraftingCombo.Door01, new SCraftingProduct(new SCraftingResource(EBlockType.Door01, 1), 5));
			products.Add(ECraftingCombo.Door02, new SCraftingProduct(new SCraftingResource(EBlockType.Door02, 1), 5));
			products.Add(ECraftingCombo.CraftingTable, new SCraftingProduct(new SCraftingResource(EBlockType.CraftingTable, 1), 10));
			products.Add(ECraftingCombo.Chest, new SCraftingProduct(new SCraftingResource(EBlockType.Chest, 1), 10));
			products.Add(ECraftingCombo.Furnace, new SCraftingProduct(new SCraftingResource(EBlockType.Furnace, 1), 10));
			products.Add(ECraftingCombo.Bookshelf, new SCraftingProduct(new SCraftingResource(EBlockType.Bookshelf, 1), 15));
			products.Add(ECraftingCombo.WoodLadder, new SCraftingProduct(new SCraftingResource(EBlockType.WoodLadder, 1), 5));
			products.Add(ECraftingCombo.Fence01, new SCraftingProduct(new SCraftingResource(EBlockType.Fence01, 1), 5));
			#endregion

			// Output amounts are per craft. For example, PlankBirch01 yields 4 PlankBirch for 4
			// Birch, a 1:1 ratio, while PlankWood01 doubles its input.
			craftingCombosProducts = products;
		}
	}
}
