using System.Collections.Generic;
using System.Linq;
using SolvoTix;
using UnityEngine;
using CraftingDead;

namespace CraftingDead {

    /// <summary>
    /// Drzi veskere polozky v inventari
    /// </summary>
    public class CInventoryManager : CMonoBehaviour {
        /// <summary>
        /// Skript ovladajici menu inventare
        /// </summary>
        [SerializeField, Tooltip("Skript ovladajici menu inventare")] public CInventoryMenuScript inventoryMenuScript;

        /// <summary>
        /// Slovnik reprezentujici polozky v inventari a jejich pocty
        /// </summary>
        private Dictionary<EBlockType, SInventoryItem> inventoryItems = new Dictionary<EBlockType, SInventoryItem>( new EBlockTypeComparer() );

        /// <summary>
        /// Manager spodniho panelu
        /// </summary>
        private CBottomBarManager bottomBarManager;

        /// <summary> Inventare cross menu je nacte nejdrive, kdo se nacitaji pozdeji, jiz se prefabs nenacitaji </summary>
        public bool prefabsLoaded = false;

        /// <summary>
        /// Slovnik reprezentujici polozky v inventari a jejich pocty
        /// </summary>
        public Dictionary<EBlockType, SInventoryItem> itemsAll {
            // Returns the live dictionary, not a copy, so callers that write to it bypass the GUI
            // refresh done in AddItem and RemoveItem.
            get {
                return inventoryItems;
            }
        }

        /// <summary>
        /// Slovnik reprezentujici polozky v inventari (kromě polozek v baglu) a jejich pocty
        /// </summary>
        public Dictionary<EBlockType, SInventoryItem> itemsInInventoryOnly {
            // Builds a new dictionary on every read, so cache the result rather than reading the
            // property inside a loop.
            get {
                return GetItems(false);
            }
        }

        /// <summary>
        /// Slovnik obsahující bloy ležící ve spodním panelu (v baglu)
        /// </summary>
        public Dictionary<EBlockType, SInventoryItem> itemsInBottomBarOnly {
            get {
                return GetItems(true);
            }
        }


        #region MONOBEHAVIOUR


        /// <summary>
        /// Every enable queues a coroutine that re-lays out the grid on the next frame, so the
        /// layout is never up to date in the same frame the object turns on.
        /// </summary>
        private void OnEnable() {
            ReloadGUI();
        }


        #endregion MONOBEHAVIOUR


        /// <summary>
        /// Inicializace inventoryitems
        /// Vola se z inGameManageru
        /// </summary>
        /// <param name="pInventoryItems">Polozky inventare a jejich pocty</param>
        public void Init( Dictionary<EBlockType, SInventoryItem> pInventoryItems ) {
            // The bottom bar reference is taken here rather than in Awake, so AddItem and
            // RemoveItem must not run before Init.
            bottomBarManager = CInGameController.Instance.bottomBar; 

            // Entries are merged by key: types already present are overwritten, and types missing
            // from the argument are kept.
            foreach ( KeyValuePair<EBlockType, SInventoryItem> value in pInventoryItems ) {
                inventoryItems[value.Key] = value.Value;
            }
        }

        /// <summary>
        /// Metoda, ktera vrati "item" z inventare.
        /// </summary>
        /// <returns>Struct inventarniho itemu (pocet a v jake casti inventare se polozka nachazi).</returns>
        /// <param name="pType">Typ bloku</param>
        public SInventoryItem GetItem( EBlockType pType ) {
            // The indexer throws KeyNotFoundException for a type the player does not carry; use
            // GetItemAmount when absence is expected.
            return inventoryItems[pType];
        }

        /// <summary>
        /// Vraci mnozstvi bloku daneho typu, ktere hrac nosi v inventari.
        /// Ignoruje zda je dany blok ulozen ve spodnim panelu nebo v inventarnim menu.
        /// Pokud takovy typ bloku v inventari neni, vrati 0.
        /// </summary>
        /// <param name="pType">Typ bloku</param>
        public int GetItemAmount( EBlockType pType ) {
            SInventoryItem item;
            // A missing type and a zero count look the same to the caller; both give 0.
            return inventoryItems.TryGetValue( pType, out item ) ? item.amount : 0;
        }


        /// <summary>
        /// Metoda, ktera meni mezi bloky pro polozit.
        /// Vybrana polozka z inventare se vymeni s vybranou polozkou ve spodnim panelu.
        /// </summary>
        /// <param name="pInventoryItemType">Typ polozky</param>
        public void SwitchItems( EBlockType pInventoryItemType ) {
            // Promena pro ulozeni polozky, ktera se presunuje do inventare
            EBlockType switchItem = bottomBarManager.SelectedItemType;

            // Nastaveni nahrazene polozky jako polozky v baglu
            SetItemState( switchItem, false );

            //Nastaveni nove polozky v baglu jako polozku v inventari
            SetItemState( pInventoryItemType, true );

            //Zmena vzhledu vybrane inventarni polozky na idetickou jako je vybrana polozka v baglu
            inventoryMenuScript.SetGuiItemOnSelectedPlace( switchItem );

            //Nahrazeni pozadovane polozky do baglu
            bottomBarManager.SetItemOnSelectedPlace( pInventoryItemType );
        }

        /// <summary>
        /// Prida polozku do inventare.
        /// </summary>
        public void AddItem( EBlockType pType, int pAmount = 1 ) {

            // Zero and negative amounts are rejected here, so RemoveItem is the only way to lower
            // a count.
            if ( pAmount <= 0 ) {
                CDebug.Log( "Nic k pridani." );
                return;
            }

            // Outside survival mode nothing is counted, and the bottom bar draws blocks without a
            // count.
            if ( CInGameController.Instance.gameMode != CCraftingDead.EGameMode.SurvivalMode ) {
                return;
            }

            // slovnik obsahuje polozku
            // pricteme mnozstvi, zobrazime novy pocet
            SInventoryItem item;

            // pouze aktualizujeme pocet
            if ( inventoryItems.TryGetValue( pType, out item ) ) {
                item.amount += pAmount;
                inventoryItems[pType] = item;
                inventoryMenuScript.RefreshItem( pType, item.amount );
            // zaznam s danym typem neexistuje, pridame ho
            } else {
                // TryGetValue left item at its default, so this is amount 0 plus pAmount, with
                // inBottomBar false.
                item.amount += pAmount;
                inventoryItems.Add( pType, item );
                // A new type gets a grid cell created hidden; it only appears after the next
                // ReloadGUI lays out the grid.
                inventoryMenuScript.LoadItemPrefab( pType );
            }

            bottomBarManager.OnAddedPiece( pType );
        }

        /// <summary>
        /// Odebrani bloku z inventare
        /// </summary>
        public void RemoveItem( EBlockType pType, int pAmount = 1 ) {

            // Outside survival mode, placing blocks does not use up stock.
            if ( CInGameController.Instance.gameMode != CCraftingDead.EGameMode.SurvivalMode ) {
                return;
            }

            SInventoryItem item;
            try {
                item = inventoryItems[pType];
            } catch ( KeyNotFoundException ) {
                Debug.Log( "Tento blok neni v inventari!" );
                return;
            }
            // The amount is not checked against the stock before it is subtracted.
            item.amount -= pAmount;

            // pokud se pocet zmensi na nulu, odebereme ho i ze slovniku
            if ( item.amount == 0 ) {
                // The key is dropped only when the count lands exactly on 0; removing 5 from 3
                // leaves an entry of -2.
                inventoryItems.Remove( pType );
                inventoryMenuScript.UnloadItemPrefab( pType );
            } else {
                inventoryItems[pType] = item;
                inventoryMenuScript.RefreshItem( pType, item.amount );
            }

            // The bar is notified after the dictionary changes, so it reads the new count, and 0
            // once the entry is gone.
            bottomBarManager.OnRemovedPiece( pType );
        }

        /// <summary>
        /// Je PickupItemType s danym typem v inventari
        /// </summary>
        /// <param name="pType">Hledany typ</param>
        public bool IsInInventory( EBlockType pType ) {
            return inventoryItems.ContainsKey( pType );
        }

        /// <summary>
        /// Je v inventari dany typ bloku a v pozadovanem mnozstvi?
        /// </summary>
        /// <param name="pType">Hledany typ</param>
        public bool IsInInventoryAmount( EBlockType pType, int pAmount ) {
            SInventoryItem item;
            // On a miss, item keeps its default amount of 0, so a request for 0 or less still
            // returns true.
            inventoryItems.TryGetValue( pType, out item );
            return item.amount >= pAmount;
        }

        /// <summary>
        /// Nastaveni itemu jako itemu ve spodnim panelu nebo v inventari.
        /// </summary>
        /// <param name="pType">Hledany typ</param>
        /// <param name="pInBottomBar">Hledany typ je ve spodnim panelu</param>
        public void SetItemState( EBlockType pType, bool pInBottomBar ) {
            // None marks an empty bar slot, so switching an empty slot into the inventory does
            // nothing.
            if ( pType == EBlockType.None ) {
                return;
            }

            SInventoryItem item;

            if ( !inventoryItems.TryGetValue( pType, out item ) ) {
                CDebug.LogError( pType + " nenajdeny v inventari (inventoryItems)", this );
                return;
            }

            item.inBottomBar = pInBottomBar;
            inventoryItems[pType] = item;
        }

        /// <summary>
        /// Prida prefab itemu, CInventoryItemComponent, do inventaru
        /// </summary>
        public void AddPrefab( EBlockType pType ) {
            // A cell is only created for a type that is actually carried, and at most one cell per
            // type.
            if ( !inventoryItems.ContainsKey( pType ) ) {
                CDebug.LogError( pType + " nenajdeny v inventari (inventoryItems)", this );
                return;
            }

            if ( !inventoryMenuScript.ContainsType( pType ) ) {
                inventoryMenuScript.LoadItemPrefab( pType );
            }
        }

        /// <summary>
        /// Vrati itemy, pokud se nachazeji ve spodnim panelu nebo v inventari
        /// </summary>
        public Dictionary<EBlockType, SInventoryItem> GetItems( bool pInBottomBar ) {
            // The new dictionary uses the default comparer, not EBlockTypeComparer as
            // inventoryItems does.
            Dictionary<EBlockType, SInventoryItem> itemsInInventory = new Dictionary<EBlockType, SInventoryItem>();

            foreach ( KeyValuePair<EBlockType, SInventoryItem> item in inventoryItems ) {
                if ( item.Value.inBottomBar == pInBottomBar ) {
                    itemsInInventory.Add( item.Key, item.Value );
                }
            }

            return itemsInInventory;
        }

        /// <summary>
        /// Vraci seznam itemu podle dane kategorie
        /// </summary>
        /// <param name="pCategory">Categorie, kterou hledame</param>
        /// <param name="pIgnoreBottomBar">Ignorovat DP</param>
        public List<EBlockType> GetItemTypesByCategory( EBlockCategory pCategory, bool pIgnoreBottomBar ) {
            List<EBlockType> items = new List<EBlockType>();

            foreach ( KeyValuePair<EBlockType, SInventoryItem> item in inventoryItems ) {
                if ( pIgnoreBottomBar ) {
                    if ( item.Value.inBottomBar ) {
                        continue;
                    }
                }

                EBlockCategory blockCategory = CConfigBlocks.GetBlockCategory( item.Key );

                // Matches only when every flag of the block's category is inside pCategory; a
                // block in two categories needs both flags set in the mask.
                if ( ( blockCategory & pCategory ) == blockCategory ) {
                    items.Add( item.Key );
                }
            }

            return items;
        }

        /// <summary>
        /// With pIgnoreBottomBar true, only the types shown in the grid are returned; this is what
        /// seeds the grid prefabs.
        /// </summary>
        public virtual List<EBlockType> GetAllItemsType( bool pIgnoreBottomBar ) {
            List<EBlockType> items = new List<EBlockType>();

            foreach ( KeyValuePair<EBlockType, SInventoryItem> item in inventoryItems ) {
                if ( pIgnoreBottomBar ) {
                    if ( item.Value.inBottomBar ) {
                        continue;
                    }
                }

                items.Add( item.Key );
            }

            return items;
        }

        /// <summary>
        /// Vraci seznam itemu podle dane kategorie
        /// </summary>
        /// <param name="pCategory">Categorie, kterou hledame</param>
        /// <param name="pIgnoreBottomBar">Ignorovat DP</param>
        public List<KeyValuePair<EBlockType, SInventoryItem>> GetItemsByCategory( EBlockCategory pCategory, bool pIgnoreBottomBar ) {
            List<KeyValuePair<EBlockType, SInventoryItem>> items = new List<KeyValuePair<EBlockType, SInventoryItem>>();

            foreach ( KeyValuePair<EBlockType, SInventoryItem> item in inventoryItems ) {
                if ( pIgnoreBottomBar ) {
                    if ( item.Value.inBottomBar ) {
                        continue;
                    }
                }

                EBlockCategory blockCategory = CConfigBlocks.GetBlockCategory( item.Key );

                if ( ( blockCategory & pCategory ) == blockCategory ) {
                    items.Add( item );
                }
            }

            return items;
        }

        /// <summary>
        /// Odstrani ze spodniho panelu vsechny itemy
        /// </summary>
        public void RemoveAllItemsFromBottomBar() {
            // Pro nezlobeni se unity tak si vytvorime novou KeyValuePair, ktera je vlastne copy puvodni
            KeyValuePair<EBlockType, SInventoryItem>[] copyOfItems = inventoryItems.ToArray();

            // RemoveItem can delete keys, so the loop walks a snapshot; enumerating the dictionary
            // itself would throw once it changes.
            foreach ( KeyValuePair<EBlockType, SInventoryItem> kvp in copyOfItems ) {
                if ( kvp.Value.inBottomBar ) {
                    RemoveItem( kvp.Key, kvp.Value.amount );
                }
            }
        }

        public virtual void ReloadGUI() {            
			// The grid is always laid out for the crafting menu here, whatever menu the item cells
			// were last set to.
			StartCoroutine(inventoryMenuScript.ReloadGUI(Menu.InventoryCross));
        }
    }
}
