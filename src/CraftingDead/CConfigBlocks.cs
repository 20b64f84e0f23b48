namespace CraftingDead {
	using UnityEngine;
	/// <summary>
	/// The block table: for every EBlockType its data object (one shared instance, made on first
	/// request, with SetType called), its category, damage type, food value and sprite, and the
	/// questions callers ask about kinds of blocks.
	/// The atlas holds one tile per block id, column id % 16 and row id / 16, used for the faces and
	/// the inventory sprite alike; the extra faces of multi-tile cubes take the free tiles from id
	/// 131 up. Model blocks load the prefab "Prefabs/" + the type's name; the fence loads six
	/// "Fence01_*" models.
	/// </summary>
	public static class CConfigBlocks {
		const short C_HEALTH_PLANT = 1;
		const short C_HEALTH_SOFT = 10;
		const short C_HEALTH_WOOD = 20;
		const short C_HEALTH_HARD = 30;
		/// <summary>
		/// The hat's armor, kept in its maxHealth as the Armor tab shows it.
		/// </summary>
		const short C_ARMOR_HAT = 10;

		/// <summary>
		/// Indexed by the type's byte value; filled on first request. None has no data, as an
		/// emptied block and an empty hand hold none.
		/// </summary>
		static readonly CBlockDataBase[] blocksData = new CBlockDataBase[256];

		public static CBlockDataBase GetBlockData(EBlockType pType) {
			CBlockDataBase data = blocksData[(byte)pType];
			if (data == null && pType != EBlockType.None) {
				data = CreateBlockData(pType);
				data.SetType(pType);
				blocksData[(byte)pType] = data;
			}
			return (data);
		}

		/// <summary>
		/// Worked out from the type alone, since SetType asks for it while the data is being made.
		/// </summary>
		public static EBlockCategory GetBlockCategory(EBlockType pType) {
			switch (pType) {
				case EBlockType.None:
				case EBlockType.Placeholder:
					return (EBlockCategory.None);
				case EBlockType.StoneHammer:
				case EBlockType.StonePickAxe:
				case EBlockType.StoneShovel:
				case EBlockType.StoneAxe:
				case EBlockType.StoneKnife:
				case EBlockType.StoneSpear:
				case EBlockType.StoneBow:
				case EBlockType.IronHammer:
				case EBlockType.IronPickAxe:
				case EBlockType.IronShovel:
				case EBlockType.IronAxe:
				case EBlockType.IronKnife:
				case EBlockType.IronSpear:
				case EBlockType.IronBow:
				case EBlockType.GoldHammer:
				case EBlockType.GoldPickAxe:
				case EBlockType.GoldShovel:
				case EBlockType.GoldAxe:
				case EBlockType.GoldKnife:
				case EBlockType.GoldSpear:
				case EBlockType.GoldBow:
				case EBlockType.DiaHammer:
				case EBlockType.DiaPickAxe:
				case EBlockType.DiaShovel:
				case EBlockType.DiaAxe:
				case EBlockType.DiaKnife:
				case EBlockType.DiaSpear:
				case EBlockType.DiaBow:
					return (EBlockCategory.Weapon);
				case EBlockType.Meat:
				case EBlockType.BowlMushroom:
					return (EBlockCategory.Food);
				case EBlockType.Hat:
					return (EBlockCategory.Armor);
				case EBlockType.Arrow:
				case EBlockType.ArrowIron:
				case EBlockType.ArrowGold:
				case EBlockType.ArrowDia:
				case EBlockType.PureIron:
				case EBlockType.PureCoal:
				case EBlockType.PureGold:
				case EBlockType.PureSapphire:
				case EBlockType.BowlEmpty:
					return (EBlockCategory.CraftItem);
				default:
					return (EBlockCategory.Block);
			}
		}

		/// <summary>
		/// Axes break wood, pickaxes hard blocks, shovels soft ones (the default); DamageNone blocks
		/// cannot be broken.
		/// </summary>
		public static EDamageType GetDamageType(EBlockType pType) {
			switch (pType) {
				case EBlockType.DarkMaterial:
					return (EDamageType.DamageNone);
				case EBlockType.PlankBigOak:
				case EBlockType.PlankBirch:
				case EBlockType.PlankJungle:
				case EBlockType.PlankOak:
				case EBlockType.PlankSpruce:
				case EBlockType.PlankWood:
				case EBlockType.Oak:
				case EBlockType.BigOak:
				case EBlockType.Birch:
				case EBlockType.TreeJungle:
				case EBlockType.Spruce:
				case EBlockType.Bookshelf:
				case EBlockType.CraftingTable:
				case EBlockType.HalfBirch:
				case EBlockType.StairBigOak:
				case EBlockType.StairBirch:
				case EBlockType.ObliquePlank:
				case EBlockType.ObliqueBigOak:
				case EBlockType.ObliqueBirch:
				case EBlockType.ObliqueJungle:
				case EBlockType.ObliqueOak:
				case EBlockType.WoodLadder:
				case EBlockType.Chest:
				case EBlockType.Bed:
				case EBlockType.Door01:
				case EBlockType.Door02:
				case EBlockType.Fence01:
				case EBlockType.WoodSpikes:
					return (EDamageType.DamageWood);
				case EBlockType.Stones:
				case EBlockType.RedBrick:
				case EBlockType.GreyBrick:
				case EBlockType.Gold:
				case EBlockType.Coal:
				case EBlockType.Sapphire:
				case EBlockType.Smaragd:
				case EBlockType.Iron:
				case EBlockType.StoneBrick:
				case EBlockType.StoneBrickMossy:
				case EBlockType.SandBricks:
				case EBlockType.SandBricks01:
				case EBlockType.SandStones:
				case EBlockType.BricksDark:
				case EBlockType.GoldenBrick:
				case EBlockType.Glass:
				case EBlockType.Furnace:
				case EBlockType.HalfStone:
				case EBlockType.HalfStoneBrick:
				case EBlockType.HalfStoneBrickMossy:
				case EBlockType.StairStone:
				case EBlockType.StairStoneBrick:
				case EBlockType.StairStoneBrickMossy:
				case EBlockType.ObliqueStone:
				case EBlockType.ObliqueRedBrick:
				case EBlockType.ObliqueGreyBrick:
				case EBlockType.ObliqueGoldenBrick:
				case EBlockType.MetalBar:
				case EBlockType.IronSpikes:
				case EBlockType.GoldSpikes:
				case EBlockType.DiaSpikes:
				case EBlockType.DoorGold:
				case EBlockType.DoorDia:
					return (EDamageType.DamageHard);
				default:
					return (EDamageType.DamageSoft);
			}
		}

		public static Sprite GetBlockSprite(EBlockType pType) {
			return (GetBlockData(pType).sprite);
		}

		/// <summary>
		/// Health eating it gives; 0 is not food.
		/// </summary>
		public static int GetFoodData(EBlockType pType) {
			switch (pType) {
				case EBlockType.Meat:
					return (10);
				case EBlockType.BowlMushroom:
					return (20);
				default:
					return (0);
			}
		}

		public static bool IsBlockSpikes(EBlockType pType) {
			switch (pType) {
				case EBlockType.WoodSpikes:
				case EBlockType.IronSpikes:
				case EBlockType.GoldSpikes:
				case EBlockType.DiaSpikes:
					return (true);
				default:
					return (false);
			}
		}

		/// <summary>
		/// Items drawn as a flat picture, which are held and used but never placed.
		/// </summary>
		public static bool IsBlockBillboard(EBlockCategory pCategory) {
			return (pCategory == EBlockCategory.Armor || pCategory == EBlockCategory.Food || pCategory == EBlockCategory.CraftItem);
		}

		public static bool IsBlockPlantOrMushroom(EBlockType pType) {
			switch (pType) {
				case EBlockType.Deadbush:
				case EBlockType.MushroomBrown:
				case EBlockType.MushroomRed:
				case EBlockType.SaplingOak:
				case EBlockType.WheatStage4:
				case EBlockType.WheatStage6:
				case EBlockType.WheatStage7:
					return (true);
				default:
					return (false);
			}
		}

		/// <summary>
		/// Blocks drawn from a prefab model; they face the player and are not tilted.
		/// </summary>
		public static bool HasBlockGameobjectModel(EBlockType pType) {
			return (GetBlockData(pType) is CGameObjectBlockData);
		}

		/// <summary>
		/// Yaw in degrees: Front 0, Right 90, Back 180, Left 270.
		/// </summary>
		public static int GetAngleFromDirection(EDirection pDirection) {
			return ((int)CUtility.ConvertDirectionIntoFloat(pDirection));
		}

		/// <summary>
		/// Blocks with empty spaces (all but the full opaque cubes and water) keep their
		/// neighbours' faces drawn. Cells a body must not walk through get a mesh collider or, for
		/// models, a solid box; plants, the ladder and the torch get a trigger box only, so the
		/// hand's ray can still pick them.
		/// </summary>
		static CBlockDataBase CreateBlockData(EBlockType pType) {
			CPosition2 tile = Tile((byte)pType);
			short health = GetMaxHealth(pType);
			EBlockCategory category = GetBlockCategory(pType);
			if (category == EBlockCategory.Weapon) {
				return (new CGameObjectBlockData(tile, tile, pType.ToString(), new CBlockDataBase.SBlockInfo(health, false).Transparent(true)));
			}
			if (IsBlockBillboard(category)) {
				return (new C1BillboardBlockData(tile, tile, pType == EBlockType.Hat ? C_ARMOR_HAT : (short)0));
			}
			if (IsBlockPlantOrMushroom(pType)) {
				return (new C1DiagonalTexturesBlockData(tile, tile, new CBlockDataBase.SBlockInfo(health, false).HasBoxCollider(true).Transparent(true).ContainsAlpha(true)));
			}
			if (IsBlockSpikes(pType)) {
				return (new CGameObjectBlockData(tile, tile, pType.ToString(), new CBlockDataBase.SBlockInfo(health, false).HasBoxCollider(true).Transparent(true)));
			}
			switch (pType) {
				case EBlockType.Placeholder:
					return (new CEmptyBlockData());
				case EBlockType.Glass:
				case EBlockType.Leafs1:
				case EBlockType.Leafs2:
				case EBlockType.Leafs3:
					return (new C1TextureBlockData(tile, tile, new CBlockDataBase.SBlockInfo(health, true).Transparent(true).ContainsAlpha(true)));
				case EBlockType.Water01:
					// No collider: the player moves inside water.
					return (new C1TextureBlockData(tile, tile, new CBlockDataBase.SBlockInfo(health, false).ContainsAlpha(true)));
				case EBlockType.Grass:
					return (new C3TexturesBlockData(Tile(131), tile, Tile((byte)EBlockType.Ground), tile, new CBlockDataBase.SBlockInfo(health, true)));
				case EBlockType.Oak:
				case EBlockType.BigOak:
				case EBlockType.Birch:
				case EBlockType.TreeJungle:
				case EBlockType.Spruce:
					return (new C3TexturesBlockData(Tile(132), tile, Tile(132), tile, new CBlockDataBase.SBlockInfo(health, true)));
				case EBlockType.Bookshelf:
					return (new C3TexturesBlockData(Tile((byte)EBlockType.PlankWood), tile, Tile((byte)EBlockType.PlankWood), tile, new CBlockDataBase.SBlockInfo(health, true)));
				case EBlockType.Melon:
					return (new C3TexturesBlockData(Tile(133), tile, Tile(133), tile, new CBlockDataBase.SBlockInfo(health, true)));
				case EBlockType.Tntblock:
					return (new C3TexturesBlockData(Tile(134), tile, Tile(135), tile, new CBlockDataBase.SBlockInfo(health, true)));
				case EBlockType.CraftingTable:
					return (new C4TexturesBlockData(Tile(136), Tile((byte)EBlockType.PlankWood), tile, Tile(137), tile, new CBlockDataBase.SBlockInfo(health, true)));
				case EBlockType.Furnace:
					return (new C4TexturesBlockData(Tile((byte)EBlockType.Stones), Tile((byte)EBlockType.Stones), tile, Tile(138), tile, new CBlockDataBase.SBlockInfo(health, true)));
				case EBlockType.HalfStone:
				case EBlockType.HalfStoneBrick:
				case EBlockType.HalfStoneBrickMossy:
				case EBlockType.HalfBirch:
					return (new C1HalfTextureBlockData(tile, tile, new CBlockDataBase.SBlockInfo(health, true).Transparent(true)));
				case EBlockType.StairStone:
				case EBlockType.StairBigOak:
				case EBlockType.StairStoneBrick:
				case EBlockType.StairStoneBrickMossy:
				case EBlockType.StairBirch:
					// The collider is the ramp, not the steps.
					return (new C1StairTextureBlockData(tile, tile, new CBlockDataBase.SBlockInfo(health, true, false).Transparent(true)));
				case EBlockType.ObliqueStone:
				case EBlockType.ObliquePlank:
				case EBlockType.ObliqueBigOak:
				case EBlockType.ObliqueBirch:
				case EBlockType.ObliqueJungle:
				case EBlockType.ObliqueOak:
				case EBlockType.ObliqueRedBrick:
				case EBlockType.ObliqueGreyBrick:
				case EBlockType.ObliqueGoldenBrick:
					return (new C1ObliqueTextureBlockData(tile, tile, new CBlockDataBase.SBlockInfo(health, true).Transparent(true)));
				case EBlockType.WoodLadder:
					// Climbed from inside its cell, so it does not block.
					return (new C1MidTextureBlockData(tile, tile, new CBlockDataBase.SBlockInfo(health, false).HasBoxCollider(true).Transparent(true).ContainsAlpha(true)));
				case EBlockType.MetalBar:
					return (new C1MidTextureBlockData(tile, tile, new CBlockDataBase.SBlockInfo(health, true).Transparent(true).ContainsAlpha(true)));
				case EBlockType.Torch:
					return (new CGameObjectBlockData(tile, tile, "Torch", new CBlockDataBase.SBlockInfo(health, true).HasBoxCollider(true).Transparent(true)));
				case EBlockType.Chest:
					return (new CGameObjectBlockData(tile, tile, "Chest", new CBlockDataBase.SBlockInfo(health, false).HasBoxCollider(true).Transparent(true)));
				case EBlockType.Bed:
					// Two cells, the second one forward, away from the player placing it.
					return (new CGameObjectBlockData(tile, tile, "Bed", new CBlockDataBase.SBlockInfo(health, true).HasBoxCollider(true).Transparent(true), new CPosition3[] { CPosition3.zero, CPosition3.forward }));
				case EBlockType.Door01:
				case EBlockType.Door02:
				case EBlockType.DoorGold:
				case EBlockType.DoorDia:
					// Two cells high.
					return (new CGameObjectBlockData(tile, tile, pType.ToString(), new CBlockDataBase.SBlockInfo(health, true).HasBoxCollider(true).Transparent(true), new CPosition3[] { CPosition3.zero, CPosition3.up }));
				case EBlockType.Fence01:
					return (new CGameObjectFenceData(tile, tile, "Fence01_NoSide", "Fence01_OneSide", "Fence01_TwoSides", "Fence01_ThreeSides", "Fence01_FourSides", "Fence01_TwoSides90", new CBlockDataBase.SBlockInfo(health, false).HasBoxCollider(true).Transparent(true)));
				default:
					// Every other block is a plain opaque cube with one tile.
					return (new C1TextureBlockData(tile, tile, new CBlockDataBase.SBlockInfo(health, true)));
			}
		}

		static short GetMaxHealth(EBlockType pType) {
			if (IsBlockPlantOrMushroom(pType) || pType == EBlockType.Torch) {
				return (C_HEALTH_PLANT);
			}
			switch (GetDamageType(pType)) {
				case EDamageType.DamageWood:
					return (C_HEALTH_WOOD);
				case EDamageType.DamageHard:
				case EDamageType.DamageNone:
					return (C_HEALTH_HARD);
				default:
					return (C_HEALTH_SOFT);
			}
		}

		/// <summary>
		/// Atlas tile of an id in the 16x16 grid: column id % 16, row id / 16.
		/// </summary>
		static CPosition2 Tile(int pId) {
			return (new CPosition2(pId % 16, pId / 16));
		}
	}
}
