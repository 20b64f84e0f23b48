using SolvoTix;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CraftingDead {

    /// <summary>
    /// Scrip pro práci s inventarem
    /// </summary>
    public class CInventoryMenuScript : CMonoBehaviour {
        /// <summary>
        /// Prefab polozky do inventare
        /// </summary>
        [SerializeField, Tooltip( "Prefab polozky do inventare" )]
        protected GameObject inventoryItemPrefab;

        /// <summary>
        /// Sirka mezery mezi sousedicimi itemy v inventari.
        /// </summary>
        [SerializeField, Tooltip( "Mezera mezi jednotlivymi polozkami v inventari" )]
        private float inventoryItemSpace = 75f;

        /// <summary>
        /// Obrazek ramecku polozky, ktera neni vybrana
        /// </summary>
        [SerializeField, Tooltip( "Obrazek ramecku polozky, ktera neni vybrana" )]
        protected Sprite defaultFrame;

        /// <summary>
        /// Obrazek ramecku polozky, ktera je vybrana
        /// </summary>
        [SerializeField, Tooltip( "Obrazek ramecku polozky, ktera je vybrana" )]
        protected Sprite selectedFrame;

        /// <summary>
        /// Misto, kam se budou polozky inventare vkladat
        /// </summary>
        [SerializeField, Tooltip( "Misto, kam se budou polozky inventare vkladat" )]
        private RectTransform itemsTableTransform;

        /// <summary>
        /// Zaciatocna pozicia prvni polozky
        /// </summary>
        [SerializeField, Tooltip( "Zaciatocna pozicia prvni polozky" )]
        private Vector2 startPos = new Vector2( -300f, 240f );

        /// <summary>
        /// Sirka mezery mezi pravou stranou block menu a posledni polozkou v rade
        /// </summary>
        [SerializeField, Tooltip( "Sirka mezery mezi pravou stranou block menu a posledni polozkou v rade" )]
        private float endPosX = 10f;

        /// <summary>
        /// Prave obalena polozka v inventari
        /// </summary>
        protected CInventoryItemComponent selectedItem;

        /// <summary>
        /// Holds one cell per type; ContainsType, RefreshItem and UnloadItemPrefab look cells up by
        /// type.
        /// </summary>
        public List<CInventoryItemComponent> inventoryItemList = new List<CInventoryItemComponent>();

        #region GETTERS

        /// <summary>
        /// The manager is looked up on every read, through the crafting menu, not the one this
        /// script is attached to.
        /// </summary>
        protected virtual CInventoryManager inventoryManager {
            get {
                return CInGameController.Instance.crossMenu.GetBlockManager();
            }
        }

        /// <summary> Musi se volat jako prvni. Pokud true, inventare reaguje na prikazy. Pokud False, inventar nema sanci najit polozky </summary>
        public bool wasInitialized = false;

        #endregion GETTERS        

        #region MONOBEHAVIOUR

        private void Awake() {
            this.AutoCheck();
            // The flag is set before the prefabs load, because LoadItemPrefab returns early until
            // it is true.
            wasInitialized = true;
            LoadItemsPrefabs();
        }

        private void OnDisable() {
            HideItems();
        }

        #endregion MONOBEHAVIOUR

        /// <summary>
        /// Funkce, ktera np. po smrti hrace, schova itemy
        /// </summary>
        private void HideItems() {
            for ( int i = 0; i < inventoryItemList.Count; i++ ) {
                inventoryItemList[i].gameObject.SetActive( false );
            }
        }

        protected void LoadItemsPrefabs() {
            // The manager keeps one shared flag, so only the first menu script to wake creates the
            // cells; later scripts share its list through ReloadGUI.
            if ( inventoryManager.prefabsLoaded ) {
                return;
            }

            // True leaves out types already in the bottom bar, because those are shown in the bar,
            // not in the grid.
            List<EBlockType> items = inventoryManager.GetAllItemsType( true );

            for ( int i = 0, length = items.Count; i < length; i++ ) {
                LoadItemPrefab( items[i] );
            }

            inventoryManager.prefabsLoaded = true;
        }

        public bool ContainsType( EBlockType pType ) {
            foreach ( CInventoryItemComponent item in inventoryItemList ) {
                if ( item.type == pType ) {
                    return true;
                }
            }

            return false;
        }

        private CInventoryManager GetInventoryManager() {
            return CInGameController.Instance.crossMenu.GetBlockManager();
        }

        /// <summary>
        /// Metoda, ktera vytvori prefab polozky inventare pro dany typ itemu
        /// a nastavi mu pocet ulozeny v inventari.
        /// </summary>
        public void LoadItemPrefab( EBlockType pItemType ) {
            if ( !wasInitialized ) {
                return;
            }

            //Instantiating item prefab
            GameObject newInventoryItem = Instantiate( inventoryItemPrefab, transform.parent );
            // A new cell starts inactive, and only ReloadGUI places it and turns it on.
            newInventoryItem.name = "Item" + pItemType;
            newInventoryItem.SetActive( false );

            //Getting item amount from interior dict
            int amount = inventoryManager.GetItemAmount( pItemType );

            //Accessing CInventoryItem component
            CInventoryItemComponent script = newInventoryItem.GetComponent<CInventoryItemComponent>();

            //Initializing CInventoryItem component
            script.Init( this, pItemType, amount );

            //Storing the script reference into list
            inventoryItemList.Add( script );
        }

        public void UnloadAllItemPrefabs() {
            // Walks backwards because UnloadItemPrefab removes entries from the list.
            for ( int i = inventoryItemList.Count - 1; i >= 0; i-- ) {
                UnloadItemPrefab( inventoryItemList[i].type );
            }
        }

        /// <summary>
        /// Odstrani prefab predmetu inventare + scrictem ulozeny v inventoryItemList
        /// </summary>
        /// <param name="pItemType"></param>
        public void UnloadItemPrefab( EBlockType pItemType ) {
            CInventoryItemComponent inventoryItem;

            for ( int i = 0; i < inventoryItemList.Count; i++ ) {
                inventoryItem = inventoryItemList[i];

                if ( inventoryItem.type == pItemType ) {
                    Destroy( inventoryItem.gameObject );
                    // The list shrinks while the index still goes up, so the element after a
                    // removed one is skipped; with at most one cell per type this does not matter.
                    inventoryItemList.Remove( inventoryItem );
                }
            }
        }

        /// <summary>
        /// Musi by yavolano az po Unload a pod.
        /// Musi obsahovat yield return null, z duvodu znovu aktivace prefabu
        /// </summary>
        public IEnumerator ReloadGUI( Menu pMenu = Menu.InventoryCross ) {
            // Waits one frame so Destroy calls and reactivated cells have taken effect before the
            // layout reads the list.
            yield return null;

            // Vypocitani maximalni sirky mista, kde budou zobrazeny polozky inventare
            // sirka menu inventare + sirka tabulky inventare - odsazeni (umisteni) prvni polozky v ose X
            float maxSizeX = ( this.transform as RectTransform ).sizeDelta.x + ( itemsTableTransform.parent as RectTransform ).sizeDelta.x - endPosX;

            // velikost prefabu inventarni polozky
            float prefabSize = ( inventoryItemPrefab.transform as RectTransform ).sizeDelta.x;

            // pocet polozek v jednom radku
            int columns = (int) ( maxSizeX / prefabSize ) - 1;
            // Starts at -1 because the first cell, with column 0, raises it to row 0.
            int row = -1;

            // prochazeni jednotlivych inventarnich polozek
            for ( int i = 0; i < inventoryItemList.Count; i++ ) {
                CInventoryItemComponent item = inventoryItemList[i];

                // Each cell is pointed at the menu script that should get its clicks, so the same
                // cells can serve the crafting menu and both chest panes.
                switch ( pMenu ) {
                case Menu.InventoryCross:
					item.inventoryMenuScript = this;
					break;
                case Menu.InventoryChest:
					item.inventoryMenuScript = CInGameController.Instance.chestMenu.inventoryChestMenuScript;
                    break;
                case Menu.ChestChest:
					item.inventoryMenuScript = CInGameController.Instance.chestMenu.chestChestMenuScript;
                    break;
                }

                // The column comes from the list index, so hidden cells still use up grid slots
                // and leave gaps.
                int c = i % columns;

                // The row goes up at every column 0, hidden cell or not, so rows never overlap.
                if ( c == 0 ) {
                    row++;
                }

                if ( !item.isInInventory ) {
                    continue;
                }

                GameObject itemGo = item.gameObject;

                itemGo.transform.SetParent( itemsTableTransform );
                itemGo.transform.localScale = Vector3.one;

                // umisteni polozky inventare; z prvniho radku se umistuje do dalsiho, kdyz je uz prvni plny
                itemGo.transform.localPosition = startPos + new Vector2( c * this.inventoryItemSpace, -row * this.inventoryItemSpace );

                itemGo.SetActive( true );
            }

            // nastaveni scrollbaru
            // v ose X ubrano z prave strany bloku x == END_POS_X25
            // v ose ubrano y >= 25, coz je optimalni vyska pro pouziti
            Vector3 tableSize = itemsTableTransform.sizeDelta;
            // Rows are counted from every cell, hidden ones included, plus one spare row; 10 cells
            // with 4 columns give 2.5 + 1 = 3.5 rows.
            tableSize.y = inventoryItemList.Count / (float) columns + 1;
            // Each row is given 74 units of height, and 25 is added as a margin at the bottom of
            // the scroll area.
            tableSize.y = tableSize.y * 74 + ( itemsTableTransform.parent as RectTransform ).rect.y + 25f;
            itemsTableTransform.sizeDelta = tableSize;
        }

        /// <summary>
        /// Oznaceni itemu jako vybraneho, odebrani napsani aktualneho poctu
        /// </summary>
        public virtual void SelectedItem( CInventoryItemComponent pInventoryItem ) {
            if ( selectedItem != null ) {
                HighlightItem( selectedItem, this.defaultFrame );
            }

            this.selectedItem = pInventoryItem;
            HighlightItem( selectedItem, this.selectedFrame );

            // Selecting a cell swaps its block with the block in the bar's selected slot.
            inventoryManager.SwitchItems( pInventoryItem.type );
        }

        /// <summary>
        /// Metoda,ktera se vola z inventarniho menu, udava do jekho mista se do polozky v inventari ukladat nova polozka z baglu.
        /// </summary>
        /// <param name="pNewItem">Do jakeho typu se bude zeti danou polozku zmenit</param>
        public void SetGuiItemOnSelectedPlace( EBlockType pNewItem ) {

            if ( pNewItem == EBlockType.None ) {
                // An empty bar slot had nothing to swap back into this cell, so the cell is
                // dropped and the grid is laid out again.
                UnloadItemPrefab( selectedItem.type );
                selectedItem.Hide();
                selectedItem = null;
                StartCoroutine(ReloadGUI( Menu.InventoryCross ));
                
            } else {
                int amount = inventoryManager.GetItemAmount( pNewItem );
                // The same cell is reused for the block coming down from the bar, so the grid
                // keeps its layout.
                selectedItem.Init( this, pNewItem, amount );
            }
        }

        /// <summary>
        /// Obnovi zobrazovane mnozstvi pro typ bloku pri jeho zmene.
        /// </summary>
        /// <param name="pType">Typ bloku</param>
        public void RefreshItem( EBlockType pType, int pAmount ) {
            foreach ( CInventoryItemComponent item in inventoryItemList ) {
                if ( item.type == pType ) {
                    item.ChangeAmountText( pAmount );
                    return;
                }
            }
        }

        /// <summary>
        /// Podsvici aktualni item ve spodnim panelu nebo v inventari
        /// </summary>
        /// <param name="pItem">Item, ktery se ma vysedlit</param>
        /// <param name="pFrameSprite">Frame border sprite, kteri se ma pouzit</param>
        public void HighlightItem( CInventoryItemComponent pItem, Sprite pFrameSprite ) {
            pItem.SetFrameImage( pFrameSprite );
        }
    }
}
