/*
 * Runs the chest screen, which shows two panels: the open chest and the player's inventory.
 * Tapping an item in either panel calls MoveItemToChest or MoveItemFromChest here. Those methods
 * move the whole stack of that type between the inventory manager and the CObjectChest, then
 * restart the reload coroutines of both panel scripts. Opening the screen hides the ad banner and
 * reloads both panels, and closing it shows the banner again. Opening and closing go through the
 * in-game manager under the menu name "ChestMenu".
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SolvoTix;
using CraftingDead;

namespace CraftingDead
{
public class CChestMenuManager : CInventoryManager
{
    #region Proměné třídy

    [Tooltip("Povinne. skript řídící komunikaci mezi aktuální chestkou a inventářem")]
    [SerializeField]
    public CChestChestMenuScript chestChestMenuScript;

    [Tooltip("Povinne. skript řídící komunikaci mezi aktuální chestkou a inventářem")]
    [SerializeField]
    public CInventoryChestMenuScript inventoryChestMenuScript;

    [Tooltip("Povinne. správce inventáře")]
    [SerializeField]
    private CInventoryManager inventoryManager;
    #endregion

    #region Metody třídy

    void Awake()
    {
        CAssert.IsAssigned(chestChestMenuScript);
        CAssert.IsAssigned(inventoryChestMenuScript);
        CAssert.IsAssigned(inventoryManager);
    }

    void OnEnable()
    {
        // Runs a full garbage collection every time the menu becomes active, before the banner is
        // hidden and the panels are rebuilt.
        System.GC.Collect();

        CCraftingDead.Instance.adController.HideBanner();

        ReloadGUI();
    }

    void OnDisable()
    {
        System.GC.Collect();

        // Restores the banner only while the CCraftingDead singleton still exists, so a disable
        // that happens while the game is being torn down does not go through Instance.
        if(CCraftingDead.IsNull == false)
            CCraftingDead.Instance.adController.ShowBanner();
    }

    /// <summary>
    /// Closing passes true to SetPauseMovement and opening passes false, so the call always matches
    /// the menu state that results.
    /// </summary>
    public void ToogleMenu()
    {
        if (CInGameController.Instance.inGameManager.GetActualMenu() == "ChestMenu")
        {
            CInGameController.Instance.inGameManager.CloseActualMenu(true);
            CInGameController.Instance.SetPauseMovement(true);
        }
        else
        {
            CInGameController.Instance.inGameManager.ShowMenu("ChestMenu", false);
            CInGameController.Instance.SetPauseMovement(false);
        }
    }

    public void Close()
    {
        if (CInGameController.Instance.inGameManager.GetActualMenu() == "ChestMenu")
        {
            // Flips the current pause state instead of setting it, so it relies on the state that
            // ToogleMenu set when the menu was opened.
            CInGameController.Instance.TooglePauseMovement();

            CInGameController.Instance.inGameManager.CloseActualMenu(true);
        }
    }

    public void ButtonBackToGameAction()
    {
        Close();
    }

    /// <summary>
    /// Returns one entry per chest item, in the chest's list order. If the chest holds several
    /// entries of the same type, that type appears more than once.
    /// </summary>
    public override List<EBlockType> GetAllItemsType(bool pIgnoreBottomBar)
    {
        List<EBlockType> ret = new List<EBlockType>();

        foreach (ChestItem item in CInGameController.Instance.world.currentChest.items)
        {

            ret.Add(item.type);
        }

        return ret;
    }

    public void MoveItemToChest(EBlockType pItemType, CObjectChest pChest)
    {

        // Moves the full stack. If the player holds 12 of a type, 12 are removed from the
        // inventory and the chest gets one ChestItem of that type with amount 12.
        int itemAmount = inventoryManager.GetItemAmount(pItemType);

        inventoryManager.RemoveItem(pItemType, itemAmount);
        pChest.AddItem(new ChestItem(pItemType, itemAmount));

        StartCoroutine(CInGameController.Instance.chestMenu.chestChestMenuScript.ReloadGUI(Menu.ChestChest));
        StartCoroutine(inventoryChestMenuScript.ReloadGUI(Menu.InventoryChest));
    }

    public void MoveItemFromChest(ChestItem pItem, CObjectChest pChest)
    {
        // The amount is read before RemoveItem so that the inventory receives the full stack size.
        int itemAmount = pItem.amount;

        pChest.RemoveItem(pItem);
        inventoryManager.AddItem(pItem.type, itemAmount);

        StartCoroutine(inventoryChestMenuScript.ReloadGUI(Menu.InventoryChest));
        StartCoroutine(CInGameController.Instance.chestMenu.chestChestMenuScript.ReloadGUI(Menu.ChestChest));
    }

    public void MoveAllItemsFromChest(CObjectChest pChest)
    {
        // Walks backwards because RemoveItem shrinks the list, and a forward index would skip the
        // item after each removal. Unlike the single-item moves, this method does not reload
        // either panel.
        for (int i = pChest.items.Count - 1; i >= 0; i--)
        {
            ChestItem item = pChest.items[i];
            int itemAmount = item.amount;

            pChest.RemoveItem(item);
            inventoryManager.AddItem(item.type, itemAmount);
        }
    }

    public override void ReloadGUI()
    {
        StartCoroutine(inventoryChestMenuScript.ReloadGUI(Menu.InventoryChest));
        StartCoroutine(chestChestMenuScript.ReloadGUI(Menu.ChestChest));

    }

    #endregion
}
}
