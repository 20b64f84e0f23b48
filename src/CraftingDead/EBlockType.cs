/*
 * Numeric IDs for blocks, items, tools, weapons and food, plus ECraftingCombo, a separate list of
 * crafting combinations. EBlockType values are set by hand and leave gaps, while ECraftingCombo is
 * numbered implicitly from zero. The two enums share several names but not their numbers.
 */
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Backed by a byte, so every ID must fit in 0 to 255; None takes 0 and DarkMaterial already
    /// takes 255, so no value can be added above it.
    /// </summary>
    public enum EBlockType : byte
    {
        None = 0,
        Stones = 1,
        Ground = 2,
        HalfStone = 3,
        StairStone = 4,
        StairBigOak = 5,
        Leafs1 = 6,
        Leafs2 = 7,
        Leafs3 = 8,
        Grass = 9,
        RedBrick = 10,
        GreyBrick = 11,
        Gold = 12,        
        /// <summary>
        /// No member has the value 13, so a byte 13 cast to EBlockType has no name.
        /// </summary>
        Coal = 14,
        Sapphire = 15,
        Smaragd = 16,
        Clay = 17,
        Bookshelf = 18,
        Melon = 19,

        PlankBigOak = 20,
        PlankBirch = 21,
        PlankJungle = 22,
        PlankOak = 23,
        PlankSpruce = 24,



        StoneHammer = 25,
        StonePickAxe = 26,

        StoneShovel = 27,
        StoneAxe = 28,

        Oak = 29,
        BigOak = 30,
        Birch = 31,
        TreeJungle = 32,
        Spruce = 33,


        Deadbush = 34,
        MushroomBrown = 35,

        MushroomRed = 36,
        SaplingOak = 37,
        WheatStage4 = 38,
        WheatStage6 = 39,
        WheatStage7 = 40,

        StoneBrick = 41,
        HalfStoneBrick = 42,
        StairStoneBrick = 43,
        StoneBrickMossy = 44,
        HalfStoneBrickMossy = 45,
        StairStoneBrickMossy = 46,
        HalfBirch = 47,
        StairBirch = 48,
        MetalBar = 49,
        Glass = 50,
        WoodLadder = 51,

        PlankWood = 52,
        Placeholder = 53,

        Bed = 54,
        Door01 = 55,
        Door02 = 56,
        Fence01 = 57,

        /// <summary>
        /// Values 58 to 63 are unassigned; IDs resume here at 64.
        /// </summary>
        WoodSpikes = 64,
        CraftingTable = 65,
        Chest = 66,
        Furnace = 67,
        Torch = 68,
        ObliqueStone = 69,
        Sand = 70,
        Sand01 = 71,
        Sand02 = 72,
        SandBricks = 73,
        SandBricks01 = 74,
        SandStones = 75,
        SandDark = 76,
        BricksDark = 77,
        Tntblock = 78,
        Water01 = 79,

        IronBow = 80,
        StoneKnife = 81,
        StoneSpear = 82,

        ObliquePlank = 83,
        ObliqueBigOak = 84,
        ObliqueBirch = 85,
        ObliqueJungle = 86,
        ObliqueOak = 87,
        ObliqueRedBrick = 88,
        ObliqueGreyBrick = 89,
        GoldenBrick = 90,
        ObliqueGoldenBrick = 91,
        Meat = 92,
        BowlEmpty = 93,

        BowlMushroom = 94,
        PureIron = 95,
        PureCoal = 96,
        PureGold = 97,
        PureSapphire = 98,

        Hat = 99,
        Iron = 100,
        IronSpikes = 101,
        Arrow = 102,
        ArrowIron = 103,
        
        ArrowGold = 104,
        ArrowDia = 105,
        DoorGold = 106,
        DoorDia = 107,
        GoldSpikes = 108,

        DiaSpikes = 109,

        GoldHammer = 110, 
        GoldBow = 111, 
        GoldAxe = 112, 
        GoldKnife = 113, 
        GoldShovel = 114, 
        GoldSpear = 115, 
        GoldPickAxe = 116, 
        DiaHammer = 117,

        DiaBow = 118, 
        DiaAxe = 119, 
        DiaKnife = 120, 
        DiaShovel = 121, 
        DiaSpear = 122, 
        DiaPickAxe = 123, 

        StoneBow = 124,
        IronKnife = 125,
        IronSpear = 126,  
        IronShovel = 127,
        IronAxe = 128, 
        IronPickAxe = 129,

        IronHammer = 130,

        DarkMaterial = 255
    }
	
	/// <summary>
	/// Members have no explicit values, so each one is numbered by its position from None = 0, and
	/// inserting or reordering a member renumbers every member after it. These numbers do not line
	/// up with EBlockType: Torch is 40 here but 68 there, and CraftingTable is 25 here but 65
	/// there, so casting between the two enums does not carry a name across.
	/// </summary>
	public enum ECraftingCombo
	{
		None,
		Glass01,
		Glass02, 
		PlankWood01,
		PlankWood02,
		PlankWood03,
		PlankWood04,
		PlankWood05,
		PlankBirch01,
		PlankBigOak01,
		PlankOak01,
		PlankJungle01,
		PlankSpruce01,
		StairStone01,
		HalfStone01,
		StoneShovel01,
		StoneAxe01,
		StonePickAxe01,
		StoneHammer01,
		WoodSpikes01,
		StoneBrick01,
		StoneBow,
		Bed01,
		Door01,
		Door02,
		CraftingTable,
		Chest,
		Furnace,
		Bookshelf,
		WoodLadder,
		Fence01,
		StairBigOak, 
		StairStoneBrick,
		StairBirch,
		StairMossy,
		IronSpikes01,
		Arrow01,
		BowlEmpty,
		BowlMushroom,
		Hat,
		Torch,
		
		GoldHammer,
		GoldBow,
		GoldAxe,
		GoldKnife,
		GoldShovel,
		GoldSpear,
		GoldPickAxe,
		DiaHammer,

		DiaBow,
		DiaAxe,
		DiaKnife,
		DiaShovel,
		DiaSpear,
		DiaPickAxe,
		
		StoneKnife,
		StoneSpear,
		
		IronKnife,
		IronSpear,
		IronShovel,
		IronAxe,
		IronPickAxe,
		IronBow, 
		IronHammer
	}
}
