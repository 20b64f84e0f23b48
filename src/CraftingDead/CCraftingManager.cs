using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SolvoTix;

namespace CraftingDead
{
    /// <summary>
    /// Crafting main class
    /// </summary>
    public class CCraftingManager : CMonoBehaviour
    {
        /// <summary>
        /// prefab polozky, kterou lze craftit
        /// </summary>
        [Tooltip("Prefab polozky, kterou lze craftit")]
        [SerializeField]
        private GameObject craftItemPrefab;

        /// <summary>
        /// pocatecni pozice prvni polozky v craft menu
        /// </summary>
        [Tooltip("Pocatecni pozice prvni polozky v craft menu")]
        [SerializeField]
        private Vector2 startPos = new Vector2(0, 0);

        /// <summary>
        /// mezera mezi polozkami v craft menu
        /// </summary>
        [Tooltip("Mezera mezi polozkami v craft menu")]
        [SerializeField]
        private float craftItemSpace = 90f;

        /// <summary>
        /// list dostupnych craftenych polozek
        /// </summary>
        private List<CCraftingItemComponent> craftingItemList = new List<CCraftingItemComponent>();

        /// <summary>
        /// index ikony hvezdy (oblibene) v obrazcich ikon tabu
        /// </summary>
        private const int ICON_STAR = 0;

        /// <summary>
        /// index obrazku neaktivniho tabu
        /// </summary>
        private const int CRAFTING_TAB_NON_SELECTED = 0;

        /// <summary>
        /// index obrazku aktivniho tabu
        /// </summary>
        private const int CRAFTING_TAB_SELECTED = 1;

        // Crafting Menu ------------------------------------------------

        /// <summary>
        /// tlacitko pridat/odebrat z oblibenych
        /// </summary>
        [Header("Crafting Menu")]
        [Tooltip("Tlacitko pridat/odebrat z oblibenych")]
        [SerializeField]
        private Button favoriteButton;

        /// <summary>
        /// obrazek tlacitka pridat/odebrat z oblibenych
        /// </summary>
        [Tooltip("Obrazek tlacitka pridat/odebrat z oblibenych")]
        [SerializeField]
        private Image favoriteImage;

        /// <summary>
        /// obrazky ohraniceni tabu v crafting menu
        /// </summary>
        [Tooltip("Obrazky ohraniceni tabu v crafting menu")]
        [SerializeField]
        private Image[] tabs;

        /// <summary>
        /// obrazky ikon tabu v crafting menu
        /// </summary>
        [Tooltip("Obrazky ikon tabu v crafting menu")]
        [SerializeField]
        private Image[] tabsIcon;

        /// <summary>
        /// obrazky prirazovanych tabu (neaktivni,aktivni)
        /// </summary>
        [Tooltip("Obrazky prirazovanych tabu (neaktivni,aktivni)")]
        [SerializeField]
        private Sprite[] tabsFrame;

        /// <summary>
        /// obrazky ikon tabu - aktivni
        /// </summary>
        [Tooltip("Obrazky ikon tabu - aktivni")]
        [SerializeField]
        private Sprite[] tabsIconSelected;

        /// <summary>
        /// obrazky ikon tabu - neaktivni
        /// </summary>
        [Tooltip("Obrazky ikon tabu - neaktivni")]
        [SerializeField]
        private Sprite[] tabsIconNonSelected;

        /// <summary>
        /// prostor, kam se budou vkladat polozky
        /// </summary>
        [Tooltip("Prostor, kam se budou vkladat polozky")]
        [SerializeField]
        private RectTransform craftTableTransform;

        /// <summary>
        /// posunovac v craft menu
        /// </summary>
        [Tooltip("Posunovac v craft menu")]
        [SerializeField]
        private Scrollbar scrollbar;

        /// <summary>
        /// obrazek aktivni polozky
        /// </summary>
        [Tooltip("Obrazek aktivni polozky")]
        [SerializeField]
        private Sprite itemActive;

        /// <summary>
        /// obrazek neaktivni polozky
        /// </summary>
        [Tooltip("Obrazek neaktivni polozky")]
        [SerializeField]
        private Sprite itemInActive;

        /// <summary>
        /// player manager
        /// </summary>
        private CPlayerManager playerManager { get { return (CInGameController.Instance.playerManager); } }
        
        /// <summary>
        /// selected tab index
        /// </summary>
        private ECraftingTab selectedIndex;

        /// <summary>
        /// selected crafting item
        /// </summary>
        private CCraftingItemComponent selectedItem;

        // Craft Tabulka ------------------------------------------------

        /// <summary>
        /// informace o pozadovanych zdrojich
        /// </summary>
        private SCraftingResource[] craftingBlocks;

        /// <summary>
        /// informace o produktu
        /// </summary>
        private SCraftingProduct craftingProduct;

        /// <summary>
        /// kolik chcechceme aktualne vytvorit polozek pozadovanych zdroju
        /// </summary>
        private int[] craftingBlocksMultiplier = new int[] { 1, 1, 1, 1 };

        /// <summary>
        /// kolik chcechceme aktualne vytvorit polozek produktu
        /// </summary>
        private int craftingProductMultiplier = 1;

        // Produkty -----------------------------------------------------

        /// <summary>
        /// Pozice surovin a produktu
        /// </summary>
        [Header("Crafting Panel")]
        [Tooltip("Pozice surovin a produktu")]
        [SerializeField]
        private GameObject[] resourceList;

        /// <summary>
        /// Pozice craftenych polozek
        /// </summary>
        [Tooltip("Pozice craftenych polozek")]
        [SerializeField]
        private GameObject[] productList;

        /// <summary>
        /// kolik polozek muzou byt ve fronte na craftovani
        /// </summary>
        private const int NUM_WAITLIST = 6;

        /// <summary>
        /// craft dil produktu
        /// </summary>
        private CCraftingItemWaiting productListItem;

        /// <summary>
        /// kolik zdroju muzou zabirat crafting
        /// </summary>
        private const int NUM_RESOURCES = 4;

        /// <summary>
        /// pozice produktu v Craftovaci tabulce
        /// </summary>
        private const int PRODUCT_POS = 4;

        /// <summary>
        /// tlacitko pro crafteni polozky
        /// </summary>
        [Tooltip("Tlacitko na spusteni crafteni")]
        [SerializeField]
        private Button craftButton;

        /// <summary>
        /// block manager
        /// </summary>
        private CInventoryManager blockManager;

        /// <summary>
        /// is player near crafting table
        /// </summary>
        public bool IsNearCraftingTable;

        /// <summary>
        /// is player near furnace
        /// </summary>
        public bool IsNearFurnace;

        void Awake()
        {
            CAssert.AutoCheck(this);

            // The inventory is taken from the cross menu once here, so every later resource check
            // and removal goes to that same manager.
            blockManager = CInGameController.Instance.crossMenu.GetBlockManager();

            craftingBlocks = null;
            // The Favorite tab is selected first, so the first reload shows the favourites list.
            selectedIndex = ECraftingTab.Favorite;
            selectedItem = null;

            List<ECraftingCombo> keys = CConfigCrafting.GetAllItems();

            // One tile is built per recipe here and kept for the whole life of the component, and
            // tab changes only move and show or hide these tiles.
            LoadCraftItems(keys);
        }

        void OnEnable()
        {
            // No item is selected when the menu opens, so the favourite button starts disabled
            // until a tile is clicked.
            favoriteButton.interactable = false;
            ReloadCraftMenu();
        }

        void OnDisable()
        {
            // Closing the menu drops the selection and the chosen counts, so reopening starts from
            // an empty panel with multipliers back at 1.
            ResetMultipliers();
            selectedItem = null;
            HideCraftItems();
            ClearCraftPanel();
        }

        private void HideCraftItems()
        {
            CCraftingItemComponent item;

            for (int i = 0; i < craftingItemList.Count; i++)
            {
                item = craftingItemList[i];

                if (item != null)
                {
                    item.SetActive(false, false, 1f);
                }
            }
        }

        private void ResetMultipliers()
        {
            // The multipliers are left alone until a recipe has been picked, since their count
            // depends on that recipe's resource array.
            if (craftingBlocks != null)
            {
                for (int b = 0; b < craftingBlocks.Length; b++)
                {
                    craftingBlocksMultiplier[b] = 1;
                }
                craftingProductMultiplier = 1;         
            }
        }

        /// <summary>
        /// reload craft menu - items and panel
        /// </summary>
        private void ReloadCraftMenu()
        {
            ReloadCraftItems();

            if (selectedItem != null)
            {
                // The selection is looked up again by combo so that it points at the tile in the
                // list, not at an old reference.
                selectedItem = FindCraftItem(selectedItem.CraftCombo);
            }
        }

        /// <summary>
        /// Reload inventory items
        /// </summary>
        private void ReloadCraftItems()
        {
            int itemsInTab = 0;
            List<CCraftingItemComponent> inActiveItemList = new List<CCraftingItemComponent>();

            for (int i = 0; i < craftingItemList.Count; i++)
            {
                CCraftingItemComponent item = craftingItemList[i];
                
                // Tiles outside the current tab are hidden, and only tiles in the tab count toward
                // the layout positions.
                if (CConfigCrafting.CheckCraftComboTab(item.CraftCombo, selectedIndex))
                {
                    // A recipe is shown as craftable only when all resources are in the inventory
                    // and the needed station, if any, is near.
                    if (CheckCraftItem(item.CraftCombo) && CheckCraftComboSource(item.CraftCombo))
                    {
                        item.transform.GetComponent<Image>().sprite = itemActive;
                        RectTransform rt = (RectTransform)item.transform;

                        rt.SetParent(craftTableTransform);
                        rt.localScale = Vector3.one;
                        // Tiles are stacked downward from startPos, each one craftItemSpace below
                        // the last, so with the default 90 the third tile sits 180 below the
                        // start.
                        rt.localPosition = startPos + new Vector2(0, (-itemsInTab * craftItemSpace));
                        rt.sizeDelta = new Vector2(craftTableTransform.rect.width, rt.sizeDelta.y);
                        rt.offsetMax = new Vector2(0, rt.offsetMax.y);

                        item.SetActive(true, true, 1f);
                    }
                    else
                    {
                        // not enough resources or cant be produced here  --> add to inActives
                        inActiveItemList.Add(item);
                        // The continue skips the counter, so inactive tiles take no slot in this
                        // pass and are placed after all active ones below.
                        continue;
                    }
                    itemsInTab++;
                }
                else
                {
                    item.SetActive(false, false, 1f);
                }
            }

            // inActives
            for (int i = 0; i < inActiveItemList.Count; i++)
            {
                CCraftingItemComponent item = inActiveItemList[i];

                item.transform.GetComponent<Image>().sprite = itemInActive;
                RectTransform rt = (RectTransform)item.transform;

                rt.SetParent(craftTableTransform);
                rt.localScale = Vector3.one;
                rt.localPosition = startPos + new Vector2(0, (-itemsInTab * craftItemSpace));
                rt.sizeDelta = new Vector2(craftTableTransform.rect.width, rt.sizeDelta.y);
                rt.offsetMax = new Vector2(0, rt.offsetMax.y);

                // Inactive tiles are drawn at 0.3 alpha and are not interactable, but they stay
                // visible so a click can still show the tooltip help.
                item.SetActive(true, false, 0.3f);

                itemsInTab++;
            }

            Vector3 newSize = craftTableTransform.sizeDelta;
            // The content height grows with the number of visible tiles, so the scrollbar range
            // follows the tab contents; with 5 tiles at 90 this is 450 plus the parent rect's y.
            newSize.y = (itemsInTab * craftItemSpace) + ((RectTransform)craftTableTransform.parent).rect.y;
            craftTableTransform.sizeDelta = newSize;
        }

        /// <summary>
        /// Loading crafting items but active products on start 
        /// and then create these which are not-active
        /// </summary>
        /// <param name="items"></param>
        private void LoadCraftItems(List<ECraftingCombo> items)
        {
            List<ECraftingCombo> keys = new List<ECraftingCombo>();
            List<EBlockType> values = new List<EBlockType>();

            for (int i = 0; i < items.Count; i++)
            {
                SCraftingProduct product;

                CConfigCrafting.craftingCombosProducts.TryGetValue(items[i], out product);

                // A product of None marks a missing or empty entry, since TryGetValue leaves the
                // struct at its default value, so no tile is built for it.
                if (product.product.blockType == EBlockType.None)
                {
                    continue;
                }

                // Craftable recipes are built first and the others afterwards, so on start the
                // list order puts craftable items on top.
                if (!CheckCraftItem(items[i]))
                {
                    keys.Add(items[i]);
                    values.Add(product.product.blockType);
                }
                else
                {
                    LoadCraftItem(items[i], product.product.blockType);
                }
            }

            for (int i = 0; i < keys.Count; i++)
            {
                LoadCraftItem(keys[i], values[i]);
            }

            
        }
         
        /// <summary>
        /// create new craft menu item
        /// </summary>
        /// <param name="pItemCombo"></param>
        /// <param name="item"></param>
        private void LoadCraftItem(ECraftingCombo pItemCombo, EBlockType item)
        {
            GameObject itemGameObject = Instantiate<GameObject>(craftItemPrefab);
            CCraftingItemComponent itemComponent = itemGameObject.GetComponent<CCraftingItemComponent>();
            
            itemGameObject.name = "Item" + item;
            itemGameObject.SetActive(true);

            itemComponent.Init(pItemCombo, item);
            craftingItemList.Add(itemComponent);
        }

        /// <summary>
        /// Check active or non-active products of all starting products and set visual of them
        /// </summary>
        private void CheckCraftItems()
        {
            for (int i = 0; i < craftingItemList.Count; i++)
            {
                CCraftingItemComponent item = craftingItemList[i];

                // Only tiles already shown in the current tab are recoloured here; as in
                // ReloadCraftItems, a recipe needs its station near as well as its resources.
                if (item.IsActive)
                {
                    if (CheckCraftItem(item.CraftCombo) && CheckCraftComboSource(item.CraftCombo))
                    {
                        item.transform.GetComponent<Image>().sprite = itemActive;
                        item.SetActive(true, true, 1f);
                    }
                    else
                    {
                        item.transform.GetComponent<Image>().sprite = itemInActive;
                        item.SetActive(true, false, 0.3f);
                    }
                }
            }
        }

        /// <summary>
        /// Check if we have everything to craft item
        /// </summary>
        /// <param name="pCraftCombo"></param>
        /// <returns></returns>
        private bool CheckCraftItem(ECraftingCombo pCraftCombo)
        {
            SCraftingResource[] craftingResources;

            CConfigCrafting.craftingCombosResources.TryGetValue(pCraftCombo, out craftingResources);

            // A recipe with no resource entry is never treated as craftable.
            if (craftingResources == null) return false;

            for (int j = 0; j < craftingResources.Length; j++)
            {
                if (!blockManager.IsInInventoryAmount(craftingResources[j].blockType, craftingResources[j].amount))
                {
                    // one source not enough then return false
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// reload crafting panel components
        /// </summary>
        private void ReloadCraftPanel()
        {
            if (craftingBlocks == null)
            {
                ClearCraftPanel();
                Debug.LogWarning("Craft produkt neni v dictionary!");
                return;
            }

            CCraftingItemSource itemSource;

            for (int i = 0; i < craftingBlocks.Length; i++)
            {
                itemSource = resourceList[i].GetComponent<CCraftingItemSource>();
                // Each resource slot shows the base amount times its multiplier, so 3 planks at
                // multiplier 2 shows 6.
                itemSource.SetResource(craftingBlocks[i].blockType, craftingBlocks[i].amount * craftingBlocksMultiplier[i]);
            }

            // Slots above the recipe's resource count are cleared, so a 2-resource recipe empties
            // slots 2 and 3.
            ResetResources(craftingBlocks.Length);

            // produkt
            itemSource = resourceList[PRODUCT_POS].GetComponent<CCraftingItemSource>();
            // The product slot is at index 4, right after the four resource slots, so resourceList
            // needs at least five entries.
            itemSource.SetResource(craftingProduct.product.blockType, craftingProduct.product.amount * craftingProductMultiplier);
        }

        private void ResetResources(int pIndex = 0)
        {
            CCraftingItemSource itemSource;

            for (int i = pIndex; i < NUM_RESOURCES; i++)
            {
                itemSource = resourceList[i].GetComponent<CCraftingItemSource>();
                itemSource.ResetResource();
            }
        }

        /// <summary>
        /// Add one item of cransting product to panel
        /// </summary>
        private void AddCraftProduct(ECraftingCombo pCraftCombo)
        {
            SCraftingResource[] sourceValues;
            SCraftingProduct productValues;

            CConfigCrafting.craftingCombosResources.TryGetValue(pCraftCombo, out sourceValues);
            CConfigCrafting.craftingCombosProducts.TryGetValue(pCraftCombo, out productValues);

            if (sourceValues != null)
            {
                // increment resources multipliers
                for (int i = 0; i < sourceValues.Length; i++)
                {
                    // The multipliers are raised first and then checked against the inventory, and
                    // rolled back if they fail, so the count never goes past what can be paid.
                    craftingBlocksMultiplier[i]++;
                }
                craftingProductMultiplier++;

                if (!CheckNeedResources())
                {
                    // decrement resources multipliers
                    for (int i = 0; i < sourceValues.Length; i++)
                    {
                        craftingBlocksMultiplier[i]--;
                    }
                    craftingProductMultiplier--;
                    return;
                }

                // Reload panel
                ReloadCraftPanel();
            }
            else
            {
                Debug.LogWarning("Produkt neni v dictionary, ikdyz by mel byt");
            }
        }

        /// <summary>
        /// Just clear (empty) all crafting table resources and products
        /// </summary>
        private void ClearCraftPanel()
        {
            CCraftingItemSource itemSource;

            for (int i = 0; i < resourceList.Length; i++)
            {
                itemSource = resourceList[i].GetComponent<CCraftingItemSource>();
                itemSource.ResetResource();
            }

            // PRODUCT_POS lies inside resourceList, so the loop above already clears this slot and
            // clearing it again has no other effect.
            itemSource = resourceList[PRODUCT_POS].GetComponent<CCraftingItemSource>();
            itemSource.ResetResource();
        }

        /// <summary>
        /// Craft button clicked, craft the item, remove resources
        /// </summary>
        public void CraftingButtonClick()
        {
            if (selectedItem)
            {
                // The inventory is checked again at click time, because it may have changed since
                // the button was enabled.
                if (!CheckNeedResources()) return;
                
                // start creating item
                StartCreating(selectedItem.CraftCombo);
                // The menu is reloaded after the materials are removed, so tiles that can no
                // longer be afforded turn inactive.
                ReloadCraftMenu();
                selectedItem = null;
                favoriteButton.interactable = false;

                CheckCraftButton();
                ClearCraftPanel();
            }
        }

        /// <summary>
        /// chekc if we got enough resources to increment the item count
        /// </summary>
        /// <returns></returns>
        private bool CheckNeedResources()
        {
            for (int i = 0; i < craftingBlocks.Length; i++)
            {
                // Each resource must cover its base amount times the current multiplier; 2 stone
                // at multiplier 3 needs 6 in the inventory.
                if (!blockManager.IsInInventoryAmount(craftingBlocks[i].blockType, craftingBlocks[i].amount * craftingBlocksMultiplier[i]))
                {
                    // cant craft , we dont have enough resources
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Find crafted item in active items by combo type
        /// </summary>
        /// <param name="pCraftCombo"></param>
        /// <returns></returns>
        private CCraftingItemComponent FindCraftItem (ECraftingCombo pCraftCombo)
        {
            for (int i = 0; i < craftingItemList.Count; i++)
            {
                // This returns the first tile with a matching combo, or null if no tile has that
                // combo.
                if (craftingItemList[i].CraftCombo == pCraftCombo) return craftingItemList[i];
            }
            return null;
        }
        
        /// <summary>
        /// azda mi do prvniho prazdneho slotu polozku ke craftovani
        /// pokud je polozka shodna s polozkou, ktera se crafti, navysi se o 1 pocet
        /// </summary>
        /// <param name="pCraftCombo"></param>
        private void StartCreating(ECraftingCombo pCraftCombo)
        {
            for (int i = 0; i < NUM_WAITLIST; i++)
            {
                productListItem = productList[i].GetComponent<CCraftingItemWaiting>();

                // je tento block stejny, ktery se prave crafti, nebo prostor neni null
              
                bool isSetCraftReady = productListItem.ProductType == craftingProduct.product.blockType;

                // The first slot that is either empty or already holds the same product is used;
                // if all six slots are full with other products, nothing is queued and no
                // materials are taken.
                if (!productListItem.IsSetTimer() || isSetCraftReady)
                {
                    // ujmout od require blocku potrebne pocty
                    for (int j = 0; j < craftingBlocks.Length; j++)
                    {
                        // The materials are taken out of the inventory when the item is queued,
                        // not when it is finished, so cancelling has to give them back.
                        if (craftingBlocks[j].blockType != EBlockType.None)
                            blockManager.RemoveItem(craftingBlocks[j].blockType, craftingBlocks[j].amount * craftingBlocksMultiplier[j]);
                    }

                    if (isSetCraftReady)
                    {
                        // je to stejna polozka jako ta, co bezi
                        productListItem.AddMultiplier(craftingProductMultiplier);
                    }
                    else
                    {
                        // nastav parametry
                        productListItem.SetParams(pCraftCombo, craftingProduct, craftingProductMultiplier);

                        // je prvni v seznamu takze da coroutine
                        if (i == 0)
                        {
                            // The coroutine runs on the player manager rather than on this
                            // component, so crafting goes on while the crafting menu is disabled.
                            Coroutine routine = playerManager.StartCoroutine(CraftingCoroutine(craftingProduct.produceTime), false);
                            productListItem.SetTimer(routine);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Start waiting for crafting coroutine
        /// </summary>
        /// <param name="pTime"></param>
        /// <returns></returns>
        private IEnumerator CraftingCoroutine(float pTime)
        {
            yield return new WaitForSeconds(pTime);
            OnItemCrafted();
            yield break;
        }

        /// <summary>
        /// po dokonceni crafteni polozky, posun v poradi o jedno
        /// </summary>
        private void OnItemCrafted()
        {
            CCraftingItemWaiting productListItem = null;
            int productPos = -1;

            // najdi prvni on-wait duration done item
            for (int i = 0; i < NUM_WAITLIST; i++)
            {
                // The first slot whose timer has finished is the one delivered.
                productListItem = productList[i].GetComponent<CCraftingItemWaiting>();
                if (productListItem.IsTimerDone())
                {
                    // dej blokum co se craftili nove
                    productPos = i;
                    break;
                }
            }

            // productListItem holds the last slot checked even when no timer was done, so this
            // check passes whenever slots exist, and productPos then stays -1.
            if (productListItem == null) return;

            // set free slot and auto add to inventory

            CInGameController.Instance.uItemPickedManager.PickedItem(productListItem.ProductType, productListItem.Amount);
            // The finished product goes straight into the inventory, with the picked-item display
            // shown as well.
            blockManager.AddItem(productListItem.ProductType, productListItem.Amount);

            if (productListItem.GetMultiplier() > 1)
            {
                // For a stack, the same slot restarts its timer and counts down one unit, so a
                // count of 3 crafts three times in a row.
                Coroutine routine = playerManager.StartCoroutine(CraftingCoroutine(productListItem.ProduceTime), false);
                productListItem.SubMultiplier(1);

                SCraftingProduct pProduct;

                CConfigCrafting.craftingCombosProducts.TryGetValue(productListItem.CraftCombo, out pProduct);

                productListItem.SetTimer(routine);
            }
            else
            {
                productListItem.ResetTimer();
                // The finished slot is freed and the later slots move up by one.
                CheckWaitList(productPos);
            }

            // When the crafting menu is closed, only the inventory view is refreshed; when it is
            // open, the recipe list and craft button are updated.
            if (!this.isActiveAndEnabled)
            {
                if (blockManager.isActiveAndEnabled)
                {
                    blockManager.ReloadGUI();
                }
            }
            else
            {
                ReloadCraftMenu();

                //check if we have enought resources for next item production
                CheckCraftButton();
            }
        }

        /// <summary>
        /// Posun itemy co se pujou, doma hod coroutine
        /// </summary>
        /// <param name="pId"></param>
        private void CheckWaitList (int pId)
        {
            for (int i = pId; i < (NUM_WAITLIST - 1); i++)
            {
                // The shift stops at the first empty slot, because the queue is kept packed from
                // slot 0 with no gaps.
                if (!MoveItem(i, i + 1)) break;
                
                // check, jestli nebezela coroutine, kterou je treba dat dale
                if (i == 0)
                {
                    CCraftingItemWaiting firstItem = productList[i].GetComponent<CCraftingItemWaiting>();
                    
                    Coroutine routine = playerManager.StartCoroutine(CraftingCoroutine(firstItem.ProduceTime), false);
                    firstItem.SetTimer(routine);
                }
            }

        }

        /// <summary>
        /// Vyjmi craften polozku, pokud je item pokracujici navazi na to pokracovani
        /// </summary>
        /// <param name="pId1"></param>
        /// <param name="pId2"></param>
        /// <returns></returns>
        private bool MoveItem(int pId1, int pId2)
        {
            CCraftingItemWaiting item1 = productList[pId1].GetComponent<CCraftingItemWaiting>();
            CCraftingItemWaiting item2 = productList[pId2].GetComponent<CCraftingItemWaiting>();

            // swap items
            if (item2.IsSetTimer())
            {
                // The next slot's item is copied forward and its old slot is cleared, which keeps
                // the queue without gaps.
                item1.SetItem(item2);
                item2.ResetTimer(false);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Crafting item is being clicked - changing panel
        /// </summary>
        /// <param name="pItem"></param>
        public void OnSelectItem(CCraftingItemComponent pItem)
        {
            if (selectedIndex == ECraftingTab.Favorite)
            {
                // On the Favorite tab this button removes the favourite, so it is always enabled
                // there; on other tabs it is enabled only for items not yet favourited.
                favoriteButton.interactable = true;
            }
            else
            {
                favoriteButton.interactable = !pItem.IsFavorite;
            }

            // Clicking a new recipe loads its data and resets the counts; clicking the selected
            // recipe again adds one more unit.
            if (selectedItem == null || (selectedItem != null && pItem.CraftCombo != selectedItem.CraftCombo))
            {
                ResetMultipliers();

                CConfigCrafting.craftingCombosResources.TryGetValue(pItem.CraftCombo, out craftingBlocks);
                CConfigCrafting.craftingCombosProducts.TryGetValue(pItem.CraftCombo, out craftingProduct);

                selectedItem = pItem;
                ReloadCraftPanel();

                // An inactive tile can still be selected and shown, but a tooltip explains why it
                // cannot be made.
                if (!selectedItem.IsActive)
                {
                    ShowTooltipHelp();
                }
            }
            else
            {
                if (selectedItem.IsActive)
                {
                    AddCraftProduct(pItem.CraftCombo);
                }
            }

            CheckCraftButton();
        }

        // --------------

        /// <summary>
        /// Check crafting button clickability
        /// </summary>
        private void CheckCraftButton()
        {
            if (selectedItem != null)
            {
                craftButton.interactable = selectedItem.IsActive;
                // The button is enabled only for an active tile whose current multiplied amounts
                // are still in the inventory.
                if (craftButton.interactable && !CheckNeedResources())
                {
                    craftButton.interactable = false;
                }
            }
            else
            {
                craftButton.interactable = false;
            }
        }

        /// <summary>
        /// Show tootip help in case that item is not active
        /// </summary>
        private void ShowTooltipHelp()
        {
            // When the recipe needs a station, the tooltip names that station, even if resources
            // are also short; otherwise it reports missing resources.
            switch (CConfigCrafting.GetComboSource(selectedItem.CraftCombo))
            {
                case ECraftingSource.CraftingTable:
                    CInGameController.Instance.tooltipController.AddTooltip(CTranslation.Instance.GetText("Tooltip.AwayFromCraftingTable"), 2f);
                    break;
                case ECraftingSource.Furnace:
                    CInGameController.Instance.tooltipController.AddTooltip(CTranslation.Instance.GetText("Tooltip.AwayFromFurnace"), 2f);
                    break;
                default:
                    CInGameController.Instance.tooltipController.AddTooltip(CTranslation.Instance.GetText("Tooltip.NotEnoughResources"), 2f);
                    break;
            }
        }

        /// <summary>
        /// Tab in craft menu is clicked 
        /// - change visual, reset slider, reload items
        /// </summary>
        /// <param name="tabIndex"></param>
        public void CraftingMenuClick(int tabIndex)
        {
            if (tabIndex != (int)selectedIndex)
            {
                // reset favorite button
                favoriteButton.interactable = false;
                // Changing tab drops the selection and its counts, and scrolls the list back to
                // the top, where value 1 is the top.
                ResetCraftPanel();
                scrollbar.value = 1f;

                // The old tab's frame and icon must be reset before selectedIndex is replaced,
                // since they are found through the old index.
                tabs[(int)selectedIndex].sprite = tabsFrame[CRAFTING_TAB_NON_SELECTED];
                tabs[tabIndex].sprite = tabsFrame[CRAFTING_TAB_SELECTED];

                tabsIcon[(int)selectedIndex].sprite = tabsIconNonSelected[(int)selectedIndex];
                tabsIcon[tabIndex].sprite = tabsIconSelected[tabIndex];

                selectedIndex = (ECraftingTab)tabIndex;

                if (selectedIndex == ECraftingTab.Favorite)
                {
                    // In the Favorite tab the star shows as unselected, because there the button
                    // removes a favourite.
                    favoriteImage.sprite = tabsIconNonSelected[ICON_STAR];
                }
                else
                {
                    favoriteImage.sprite = tabsIconSelected[ICON_STAR];
                }

                ReloadCraftMenu();
            }           
        }

        /// <summary>
        /// reset craft panel
        /// </summary>
        private void ResetCraftPanel ()
        {
            ResetMultipliers();
            ClearCraftPanel();

            selectedItem = null;

            //hide checkmark
            CheckCraftButton();
        }

        /// <summary>
        /// Kliknuti na polozku v craft fronte - remove ze seznamu
        /// vsted pridej resources zpatky do inventare
        /// </summary>
        /// <param name="pId"></param>
        public void CraftingItemWaitClick(int pId)
        {
            CCraftingItemWaiting waitingCraftItem = productList[pId].GetComponent<CCraftingItemWaiting>();

            SCraftingResource[] sourceValues;

            // The refund uses the recipe's resource list times the slot's multiplier, so it
            // returns everything reserved for the whole stack.
            CConfigCrafting.craftingCombosResources.TryGetValue(waitingCraftItem.CraftCombo, out sourceValues);

            // return resources to block manager
            if (sourceValues != null)
            {
                for (int j = 0; j < sourceValues.Length; j++)
                {
                    // None entries are padding in a resource list, and nothing is added for them.
                    if (sourceValues[j].blockType != EBlockType.None)
                        blockManager.AddItem(sourceValues[j].blockType, sourceValues[j].amount * waitingCraftItem.GetMultiplier());
                }
            }

            // remove item
            waitingCraftItem.ResetTimer();

            // check of wait list to move
            CheckWaitList(pId);

            // check items waitings
            CheckCraftItems();

            CheckCraftButton();
        }

        /// <summary>
        /// Click na tlacitko oblibenych, reload na pripadne favorite tabu
        /// </summary>
        public void SetFavorite()
        {
            // On the Favorite tab this removes the favourite; on other tabs it adds one.
            CConfigCrafting.SetCraftComboFavorite(selectedItem.CraftCombo, !(selectedIndex == ECraftingTab.Favorite));

            // we are reloading and losing ref
            if (selectedIndex == ECraftingTab.Favorite) ReloadCraftMenu();

            selectedItem.IsFavorite = !(selectedIndex == ECraftingTab.Favorite);
            favoriteButton.interactable = false;
        }

        /// <summary>
        /// Check if we could craft item -  crafting table, furnace or anywhere
        /// </summary>
        /// <param name="pCombo"></param>
        /// <returns></returns>
        private bool CheckCraftComboSource(ECraftingCombo pCombo)
        {
            switch (CConfigCrafting.GetComboSource(pCombo))
            {
                case ECraftingSource.CraftingTable:
                    return IsNearCraftingTable;
                    
                case ECraftingSource.Furnace:
                    return IsNearFurnace;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Remove all items from waiting queue and gove back resources
        /// </summary>
        public void ResetCraftingItems()
        {
            // Every queue slot is refunded and cleared; clearing a slot also stops its crafting
            // coroutine.
            for (int i = 0; i < productList.Length; i++)
            {
                CCraftingItemWaiting waitingCraftItem = productList[i].GetComponent<CCraftingItemWaiting>();

                SCraftingResource[] sourceValues;

                CConfigCrafting.craftingCombosResources.TryGetValue(waitingCraftItem.CraftCombo, out sourceValues);

                // return resources to block manager
                if (sourceValues != null)
                {
                    for (int j = 0; j < sourceValues.Length; j++)
                    {                    
                        if (sourceValues[j].blockType != EBlockType.None)
                            blockManager.AddItem(sourceValues[j].blockType, sourceValues[j].amount * waitingCraftItem.GetMultiplier());
                    }
                }

                // remove item
                waitingCraftItem.ResetTimer();
            }
        }
    }
}
