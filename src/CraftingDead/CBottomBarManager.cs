using SolvoTix;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead {

    [Serializable]
	public struct SInventoryItem {
		/// <summary>
		/// True while the block sits in one of the five bar slots, and not in the grid.
		/// </summary>
		public bool inBottomBar;
		public int amount;

		/// <summary>
		/// Calling this() first sets every field to its default before the amount is assigned.
		/// </summary>
		public SInventoryItem( int pAmount ) : this() {
			this.amount = pAmount;
			this.inBottomBar = false;
		}
	}

	public class CBottomBarManager : CMonoBehaviour {

		/// <summary>
		/// Obrazek pouzivany pro nevybranou polozku
		/// </summary>
		[SerializeField, Tooltip( "Obrazek pouzivany pro nevybranou polozku" )]
		private Sprite defaultBarItemImage;

		/// <summary>
		/// Obrazek pouzivany pro vybranou polozku
		/// </summary>
		[SerializeField, Tooltip( "Obrazek pouzivany pro vybranou polozku" )]
		private Sprite selectedBarItemImage;

		[SerializeField, Tooltip( "Obrazky ramecku polozek ve spodnim panelu" )]
		private Image[] barItemFrames;

		[SerializeField, Tooltip( "Obrazky polozek ve spodnim panelu" )]
		private Image[] barItemImages;

		[SerializeField, Tooltip( "Mnozstvi polozky ve spodnim panelu" )]
		private Text[] barItemCounters;

		///// CACHE PROMĚNNÉ /////

		private int sourceSearchRadius;

        private CInventoryManager inventoryManager;
        private CCraftingManager craftingManager;
        private CInGameController inGameController;
        private CInGameManager inGameManager;
        private CPlayerManager playerManager;
        
		/// <summary>
		/// Typy polozek hlidajici, zda c mam je spodnim panelu pripadne, jaky kus v nem mam.
		/// </summary>
		private EBlockType[] barItems;

		/// <summary>
		/// Returns the live array, so writes to it change the bar with no redraw.
		/// </summary>
		public EBlockType[] BackpackItems {
			get {
				return barItems;
			}
		}

		/// <summary>
		/// Index aktualniho itemu ve spodnim panelu.
		/// </summary>
		public int SelectedIndex { get; private set; }

		/// <summary>
		/// Typ aktualniho typu ve spodnim panelu
		/// </summary>
		public EBlockType SelectedItemType {
			get {
				// Returns None for an empty slot.
				return barItems[SelectedIndex];
			}
		}

		#region MONOBEHAVIOUR

		private void Awake() {
			this.AutoCheck();


			inGameController = CInGameController.Instance;
            inGameManager = inGameController.inGameManager;
            playerManager = inGameController.playerManager;
            inventoryManager = inGameController.crossMenu.GetBlockManager();
			craftingManager = inGameController.crossMenu.GetCraftManager();

			// The bar has five slots; ReloadGUI, LoadGuiItem and RemoveAllItems loop to the same count
			// and rely on this size.
			barItems = new EBlockType[CConfigGame.Player.C_BOTTOM_BAR_ITEM_COUNT];

			// Radius passed to IsBlockTypeNear when the crafting menu opens to check for a
			// crafting table or furnace.
			sourceSearchRadius = CConfigGame.Player.C_CRAFT_SOURCE_RANGE;
		}

		#endregion MONOBEHAVIOUR

		public void Init( IList<EBlockType> pBackpackItems ) {
			Init( pBackpackItems, this.SelectedIndex );
		}

		/// <summary>
		/// Nacteni banagu do spodniho panelu taktUI.
		/// </summary>
		public void Init( IList<EBlockType> pBackpackItems, int pSelectedItem ) {

			// Slot i takes pBackpackItems[i], so more than five entries go past the end of
			// barItems.
			for ( int i = 0; i < pBackpackItems.Count; i++ ) {
				EBlockType type = pBackpackItems[i];

				// Slots given None are skipped and keep whatever they held before.
				if ( type == EBlockType.None ) {
					continue;
				}
 
				// A type in the saved bar but missing from the inventory is logged and left out,
				// so the bar never shows a block the player does not carry.
				if ( inventoryManager.IsInInventory( type ) ) {
					barItems[i] = type;
					inventoryManager.SetItemState( type, true );
				} else {
					CDebug.LogError( type + " je v spodnom panelu (BackpackItems), ale nie je v inventari (inventoryItems)", this );
				}
			}

			ReloadGUI();
            // Selecting last also sends the selected type to the player's hand.
            SelectItem(pSelectedItem);
		}

		/// <summary>
		/// Funkce, ktera resi prehrani ikon v spodnim baru
		/// </summary>
		public void ReloadGUI() {
			for ( int i = 0; i < CConfigGame.Player.C_BOTTOM_BAR_ITEM_COUNT; i++ ) {
				LoadGuiItem( i );
			}
		}

		public void LoadGuiItem( EBlockType pItemType ) {
			for ( int i = 0; i < CConfigGame.Player.C_BOTTOM_BAR_ITEM_COUNT; i++ ) {
				if ( barItems[i] == pItemType ) {
					LoadGuiItem( i );
					break;
				}
			}
		}

		/// <summary>
		/// Nacita a inicializuje itemy v bagu
		/// </summary>
		/// <param name="pItemIndex"></param>
		private void LoadGuiItem( int pItemIndex ) {
			EBlockType type = barItems[pItemIndex];
			Color bottomBarItemColor = barItemImages[pItemIndex].color;

			if ( type == EBlockType.None ) {
				barItemImages[pItemIndex].sprite = null;
				barItemCounters[pItemIndex].text = String.Empty;
				bottomBarItemColor.a = 0f;
			} else {

                // Outside survival mode a slot shows its block with no count and is never cleared.
                if (CInGameController.Instance.gameMode != CCraftingDead.EGameMode.SurvivalMode) {
                    barItemImages[pItemIndex].sprite = CConfigBlocks.GetBlockSprite(type);
                    barItemCounters[pItemIndex].text = String.Empty;
                    bottomBarItemColor.a = 1f;
                } else {

                    int count = inventoryManager.GetItemAmount(type);

                    if (count != 0) {

                        barItemImages[pItemIndex].sprite = CConfigBlocks.GetBlockSprite(type);
                        barItemCounters[pItemIndex].text = count.ToString();
                        bottomBarItemColor.a = 1f;

                    } else {
                        // An emptied stack frees the slot here, so the slot is cleared as it is
                        // drawn.
                        barItems[pItemIndex] = EBlockType.None;
                        barItemImages[pItemIndex].sprite = null;
                        barItemCounters[pItemIndex].text = String.Empty;
                        bottomBarItemColor.a = 0f;
                    }
                }
			}

			barItemImages[pItemIndex].color = bottomBarItemColor;
			// The selected frame tracks SelectedIndex, so after the index changes both the old and
			// the new slot must be redrawn.
			barItemFrames[pItemIndex].sprite = pItemIndex == SelectedIndex ? selectedBarItemImage : defaultBarItemImage;
		}

		/// <summary>
		/// Reloadne spodni panel a provede zmenu itemu v rukou
		/// </summary>
		public void ReloadSelectedGuiItem() {
			LoadGuiItem( SelectedIndex );
            playerManager.SelectItem(SelectedItemType);
		}

		#region BUTTON EVENTS

		public void Item1Click() {
			SelectItem( 0 );
		}

		public void Item2Click() {
			SelectItem( 1 );
		}

		public void Item3Click() {
			SelectItem( 2 );
		}

		public void Item4Click() {
			SelectItem( 3 );
		}

		public void Item5Click() {
			SelectItem( 4 );
		}

		/// <summary>
		/// Otevre dany crafting systemy
		/// </summary>
		public void Item6Click() {

			// Chooses by the name of the open menu; any other menu ignores the button.
			switch ( inGameManager.GetActualMenu() ) {
				case "InGameMenu":
					OpenCrossMenu();
					break;
				case "CrossMenu":
					CloseCrossMenu();
					break;
			}
		}

		/// <summary>
		/// Otevreni menu crafitngu
		/// </summary>
		private void OpenCrossMenu() {
			craftingManager.IsNearCraftingTable = playerManager.IsBlockTypeNear( EBlockType.CraftingTable, sourceSearchRadius );
			craftingManager.IsNearFurnace = playerManager.IsBlockTypeNear( EBlockType.Furnace, sourceSearchRadius );
			// The hand is moved to position 0 before the crafting menu opens.
			inGameController.handPicker.OnHandMove( 0 );
			inGameController.crossMenu.ToogleMenu();
		}

		/// <summary>
		/// Uzavreni crafting menu
		/// </summary>
		private void CloseCrossMenu() {
			inGameController.crossMenu.ToogleMenu();
		}

	    #endregion BUTTON EVENTS

		/// <summary>
		/// Nastavi index aktualniho itemu v bagu
		/// </summary>
		/// <param name="pIndex">Index itemu v bagu</param>
		public void SelectItem( int pIndex ) {

            // The bar is locked while a chest menu is open.
            if (inGameController.inGameManager.IsInChestMenu)
                return;

			// Ulozeni indexu aktualniho itemu v baglu
			int lastItem = SelectedIndex;

			// Nastaveni indexu aktualniho itemu v baglu
			SelectedIndex = Mathf.Clamp( pIndex, 0, this.barItemImages.Length - 1 );

			// Promenna, do ktere se ulozi typ itemu v baglu, se kterym se bude hybat v inventarnim menu
			EBlockType barItemType =barItems[SelectedIndex];

			// Promenna uložící item, který byl v baglu při změně itemu na daném indexu
			if ( barItemType != EBlockType.None ) {
				//Pokud je otevren dialog (tzn. hrac ma otevreny dialog), pak
				if ( inGameController.crossMenu.IsInventoryOpen ) {

					//Ziskani inventare itemu, ktery je v navratu do inventare
					inventoryManager.SetItemState( barItems[SelectedIndex], false );
                    // With the inventory open, choosing a filled slot moves its block back into
                    // the grid and leaves the slot empty, ready to take a block picked from the
                    // grid.
                    inventoryManager.AddPrefab( barItems[SelectedIndex] );
					//Pokud je optevren dialog(tzn. hrac ma otevreny dialog), pak navraceny item z baglu nastavime jako existujici v inventari
					inventoryManager.ReloadGUI();
					//Byl je pokud hrac vratil item do inventare, tak tento item melze pouzivat
					barItems[SelectedIndex] = EBlockType.None;
				}
			}

            // The hand is set after the slot may have been emptied, so it can end up holding None.
            playerManager.SelectItem(SelectedItemType);

			// Both slots are redrawn so the selected frame moves from the old slot to the new one.
			LoadGuiItem( lastItem );
			LoadGuiItem( SelectedIndex );
		}

		/// <summary>
		/// Prida item na konec spodniho panelu (pokud je volne misto).
		/// </summary>
		/// <param name="pType">Pridany typ</param>
		public void AddToPanelOnFreePlace( EBlockType pType ) {

			int freeIndex = -1;

			for ( int i = 0; i < barItems.Length; i++ ) {
				EBlockType actType = barItems[i];

				// A type already on the bar is never added a second time.
				if ( pType == actType ) {
					return;
				}

				// Only the first empty slot is kept, so new blocks fill the bar from the left.
				if ( actType == EBlockType.None && freeIndex == -1 ) {
					freeIndex = i;
				}
			}

			// pokud misto ve spodnim panelu není
			if ( freeIndex == -1 ) {
				return;
			}

			// pridame polozku na prvni nalezenou volnou pozici
			barItems[freeIndex] = pType;
		}

		/// <summary>
		///  Metoda, ktera prida item na misto, kam vybehl hrac po precteni eventu z inventare do jeho aktualni ruky.
		/// </summary>
		/// <param name="pType">Item, ktery se bude v tomto baglu vkladat.</param>
		public void SetItemOnSelectedPlace( EBlockType pType ) {
			//Pokud uz item ve spodnim panelu je, nic se nemeni
			if ( Array.IndexOf( barItems, pType ) != -1 ) 
				return;

			// The selected slot is overwritten; its old block is expected to have been set back to
			// the inventory by SwitchItems first.
			barItems[SelectedIndex] = pType;
			this.ReloadSelectedGuiItem();
		}

		public void OnAddedPiece( EBlockType pType ) {
			// Types not on the bar need no redraw.
			if ( Array.IndexOf( barItems, pType ) == -1 ) {
				return;
			}

			LoadGuiItem( pType );
		}

		public void OnRemovedPiece( EBlockType pType ) {
			if ( Array.IndexOf( barItems, pType ) == -1 ) {
				return;
			}

			// When the last piece is used up the hand is emptied; the redraw after this then
			// clears the slot.
			if ( inventoryManager.GetItemAmount( pType ) == 0 ) {
                playerManager.SelectItem(EBlockType.None);
			}

			LoadGuiItem( pType );
		}

		/// <summary>
		/// Odstrani vsechny itemy ze spodniho panelu
		/// </summary>
		public void RemoveAllItems() {
			//zresetuje všechny sloty
			for ( int i = 0; i < CConfigGame.Player.C_BOTTOM_BAR_ITEM_COUNT; i++ ) {
				barItems[i] = EBlockType.None;
				barItemImages[i].sprite = null;
				barItemCounters[i].text = String.Empty;
			}

			// Selecting slot 0 redraws it, and the hand follows its type.
			this.SelectItem( 0 );
		}
	}
}
