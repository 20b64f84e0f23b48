/*
 * A singleton asset of debug switches: which developers' logs show, mobile controls, per-category
 * logging, player cheats, world-generation and ad toggles, and an optional day/night override.
 * ResetDefaults turns the gameplay overrides back off without touching the logging, input or
 * spawn-choice fields.
 */
using System;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	[CAssetPath("CConfigDebug")]
	public class CConfigDebug : CScriptableSingleton<CConfigDebug>
	{
		[Tooltip("Jake logy se mi budou zobrazovat")]
		public EDeveloper developer;
		[Tooltip("Urcuje zda chceme pouzit mobilni ovladani nebo automaticky vybrat dle cilove platformy")]
		public bool mobileMode;
		
		[System.Serializable]
		public struct DayNight
		{
			[Tooltip("Ci pouzivat nastavenie z CConfigDebugu")]
			public bool enabled;
			[Tooltip("Jeden den bude mit 30 sekund")]
			public bool quickDay;
			[Tooltip("Nonstop svetlo")]
			public bool nonstopDay;
			[Tooltip("Nonstop tma")]
			public bool nonstopNight;
			[Tooltip("Od ktereho dne zacne hra")]
			public int dayCount;

			/// <summary>
			/// A struct cannot declare a parameterless constructor here, so the bool carries
			/// enabled and the rest take fixed defaults: every override off and dayCount 1.
			/// </summary>
			public DayNight(bool pEnabled)
			{
				enabled = pEnabled;
				quickDay = false;
				nonstopDay = false;
				nonstopNight = false;
				dayCount = 1;
			}
		}

		[Header("Logs")]
		[Tooltip("Povolit logovanie kategorii")]
		public string[] loggingCategories;

		[Header("Player")]
		[Tooltip("Nastaveni nesmrtelnosti")]
		public bool immortality;
		[Tooltip("Letaci mod")]
		public bool flyMode;

		[Header("World")]
		[Tooltip("Herni mod")]
		public CCraftingDead.EGameMode gameMode;
		[Tooltip("Vzdy pouzit nahodny nazov sveta")]
		public bool randomWorldName;
		[Tooltip("Nezobrazovat napovedu")]
		public bool noShowHelp;
		[Tooltip("Nezobrazovat reklamu")]
		public bool noShowInterstitialAds;
		[Tooltip("Nezobrazovat banner")]
		public bool noShowBanner;
		[Tooltip("Zakaz generovani stromov")]
		public bool noGenerateTrees;
		[Tooltip("Zakaz generovani POI")]
		public bool noGeneratePOI;
		[Tooltip("Zakaz generovani nepratel")]
		public bool noGenerateEnemies;
		[Tooltip("Zakaz zobrazeni pomocniku v editor modu")]
		public bool noEditorModeHelpers;
		[Tooltip("Item na vygenerovanie")]
		public EBlockType itemType;
		[Tooltip("Typ NPC na spawnovanie")]
		public ENpcType npcType;
		/// <summary>
		/// This starts disabled, so the day/night override does nothing until enabled is set.
		/// </summary>
		public DayNight dayNight = new DayNight(false);
		
		/// <summary>
		/// Flags members combine bitwise; each person bit is a single power of two, so a filter can
		/// test one bit or several at once.
		/// </summary>
		[Flags]
		public enum EDeveloper
		{
			None = 0,
			Ales = 1 << 0,
			Heno = 1 << 1,
			Karel = 1 << 2,
			Adam = 1 << 3,
			/// <summary>
			/// AllLogs is 1 | 2 | 4 | 8 = 15, every developer bit set.
			/// </summary>
			AllLogs = Ales | Heno | Karel | Adam
		}

		/// <summary>
		/// Only these gameplay fields are reset; developer, mobileMode, loggingCategories,
		/// noGeneratePOI, noEditorModeHelpers, itemType and npcType keep their current values.
		/// </summary>
		public void ResetDefaults()
		{
			immortality = false;
			dayNight = new DayNight(false);
			noShowHelp = false;
			noShowInterstitialAds = false;
			noShowBanner = false;
			noGenerateTrees = false;
			noGenerateEnemies = false;
			flyMode = false;
			randomWorldName = false;
			gameMode = CCraftingDead.EGameMode.None;
		}
	}
}
