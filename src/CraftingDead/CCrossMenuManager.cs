/*
 * Controls the cross menu, which has three tabs: armor (0), crafting (1) and blocks or inventory
 * (2). On Awake it widens every tab panel to fit the HUD's actual width and selects the block tab.
 * PrepareMenu must run before IsInventoryOpen, ToogleMenu, Open, Close or CacheMenu, because they
 * use the cached in-game manager. Other scripts reach the crafting and inventory managers through
 * the getters here. Opening the menu hides the ad banner, and closing it shows the banner again.
 */
using UnityEngine;
using System;
using SolvoTix;
using CraftingDead;
using UnityEngine.UI;

namespace CraftingDead
{
public class CCrossMenuManager : CMonoBehaviour
{
    #region Proměné třídy

    [Tooltip("Recttransform korenoveho rodice")]
    [SerializeField]
    private RectTransform hudRectTransform;

    [Tooltip("CanvasScaler korenoveho rodice")]
    [SerializeField]
    private CanvasScaler hudCanvasScaler;

    [Tooltip("GUI jednotlivych tabu")]
    [SerializeField]
    private GameObject[] tabsObject;

    [Tooltip("Manazer skript block tabu")]
    [SerializeField]
    public CInventoryManager inventoryManager;

    [Tooltip("Manazer skript craft tabu")]
    [SerializeField]
    private CCraftingManager craftingManager;

    [Tooltip("Manazer tabu")]
    [SerializeField]
    private CBookmarks tabsManager;

    private CInGameManager inGameManager;
    private CInGameController inGameController;
    #endregion

    #region Metody třídy

    public bool IsInventoryOpen
    {
        get
        {
            // True only while this menu is the active one and its block tab is selected.
            return (inGameManager.GetActualMenu() == "CrossMenu" && tabsManager.activeBookmark == 2);
        }
    }

    void Awake()
    {
        CAssert.AutoCheck(this);

        // The extra HUD width over the reference resolution is added to every tab. For example, a
        // 2000-wide HUD with a 1920 reference widens each tab by 80.
        float difference = hudRectTransform.sizeDelta.x - hudCanvasScaler.referenceResolution.x;

        for (int i = 0; i < tabsObject.Length; i++)
        {
            RectTransform rect = (RectTransform) tabsObject[i].transform;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x + difference, rect.sizeDelta.y);
        }

        tabsManager.SetBookmark(2);
    }

    void OnEnable()
    {
        System.GC.Collect();
        CCraftingDead.Instance.adController.HideBanner();
    }

    void OnDisable()
    {
        System.GC.Collect();

        if (CCraftingDead.IsNull == false)
            CCraftingDead.Instance.adController.ShowBanner();
    }

    public void ArmorClick()
    {
        if (tabsManager.activeBookmark != 0)
        {
            tabsManager.SetBookmark(0);
        }
    }

    public void CraftClick()
    {
        if(tabsManager.activeBookmark != 1)
        {
            tabsManager.SetBookmark(1);
        }
    }

    public void BlockClick()
    {
        if (tabsManager.activeBookmark != 2)
        {
            tabsManager.SetBookmark(2);
        }
    }

    public CCraftingManager GetCraftManager()
    {
        return craftingManager;
    }

    public CInventoryManager GetBlockManager()
    {
        return inventoryManager;
    }

    public void ButtonBackToGameAction()
    {
        Close();
    }
    public void PrepareMenu()
    {
        inGameController = CInGameController.Instance;
        inGameManager = inGameController.inGameManager;
    }

    public void ToogleMenu()
    {
        if (inGameManager.GetActualMenu() == "CrossMenu")
        {
            inGameManager.CloseActualMenu(true);
            // Pause values match ChestMenu's toggle: true on close and false on open.
            CInGameController.Instance.SetPauseMovement(true);
        }
        else
        {
            inGameManager.ShowMenu("CrossMenu", false);
            CInGameController.Instance.SetPauseMovement(false);
        }
    }

    public void Open()
    {
        // Opens without changing movement pause, unlike ToogleMenu.
        if (inGameManager.GetActualMenu() != "CrossMenu")
        {
            inGameManager.ShowMenu("CrossMenu", false);
        }
    }

    public void Close()
    {
        if (inGameManager.GetActualMenu() == "CrossMenu")
        {
            // Flips the pause state, relying on the state that was set when the menu opened.
            inGameController.TooglePauseMovement();

            inGameManager.CloseActualMenu(true);
        }
    }

    public void CacheMenu()
    {
        // Opens the menu and selects each tab in turn, so every tab goes through its selection
        // once, then closes the menu again. The block tab is left as the selected one.
        inGameManager.ShowMenu("CrossMenu", false);
        tabsManager.SetBookmark(0);
        tabsManager.SetBookmark(1);
        tabsManager.SetBookmark(2);
        inGameManager.CloseActualMenu(true);
    }
    #endregion
}
}
