using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Sprava menu podle nazvu: a stack of open menus.
    /// <para>ShowMenu opens a menu over the current one and calls the show-menu action with the
    /// menu's pause flag (given when it was added); CloseActualMenu closes the top menu and brings
    /// back the one below it. With no menu open GetActualMenu returns an empty string.</para>
    /// </summary>
    public class CMenuManager : MonoBehaviour
    {
        private struct SMenu
        {
            public GameObject menu;
            public bool pause;
        }

        private readonly Dictionary<string, SMenu> menus = new Dictionary<string, SMenu>();
        private readonly List<string> openedMenus = new List<string>();

        private Action<bool> showMenuAction;
        private Action<string> googleAnalytics;

        #region Setup

        /// <summary>
        /// Prida menu nastavene ve scene
        /// </summary>
        public void AddMenu(CAddMenuComponent pMenu)
        {
            AddMenu(pMenu.MenuName, pMenu.Menu, pMenu.Pause);
        }

        /// <summary>
        /// Prida menu; the object keeps the visibility the scene gave it until the menu is shown or
        /// closed.
        /// </summary>
        /// <param name="pName">Nazev menu</param>
        /// <param name="pMenu">Objekt menu</param>
        /// <param name="pPause">Hra je pozastavena, dokud je menu navrchu</param>
        public void AddMenu(string pName, GameObject pMenu, bool pPause)
        {
            if (pMenu == null)
            {
                CDebug.LogWarning("Menu " + pName + " object is null !");
                return;
            }
            menus[pName] = new SMenu { menu = pMenu, pause = pPause };
        }

        /// <summary>
        /// Action called with the pause flag of the menu that comes on top (e.g. the game's
        /// SetPause).
        /// </summary>
        public void SetShowMenuAction(Action<bool> pAction)
        {
            showMenuAction = pAction;
        }

        /// <summary>
        /// Action called with the name of every menu shown (a screen hit).
        /// </summary>
        public void SetGoogleAnalytics(Action<string> pAction)
        {
            googleAnalytics = pAction;
        }

        #endregion

        #region Menu stack

        /// <summary>
        /// Otevre menu navrch zasobniku
        /// </summary>
        /// <param name="pName">Nazev menu</param>
        /// <param name="pHideActual">False leaves the current menu visible under the new one, e.g.
        /// the HUD under the crafting menu.</param>
        public void ShowMenu(string pName, bool pHideActual = true)
        {
            SMenu menu;
            if (!menus.TryGetValue(pName, out menu))
            {
                CDebug.LogWarning("Menu " + pName + " is not added !");
                return;
            }

            if (pHideActual && openedMenus.Count > 0)
                menus[GetActualMenu()].menu.SetActive(false);

            openedMenus.Add(pName);
            menu.menu.SetActive(true);

            if (showMenuAction != null)
                showMenuAction(menu.pause);
            if (googleAnalytics != null)
                googleAnalytics(pName);
        }

        /// <summary>
        /// Zavre aktualni menu a zobrazi predchozi. Without an open menu nothing happens.
        /// </summary>
        /// <param name="pIgnoreShowMenuAction">True leaves the pause state to the caller: the
        /// show-menu action is not called for the menu below.</param>
        public void CloseActualMenu(bool pIgnoreShowMenuAction = false)
        {
            if (openedMenus.Count == 0)
                return;

            menus[GetActualMenu()].menu.SetActive(false);
            openedMenus.RemoveAt(openedMenus.Count - 1);

            if (openedMenus.Count == 0)
                return;

            SMenu previous = menus[GetActualMenu()];
            previous.menu.SetActive(true);
            if (!pIgnoreShowMenuAction && showMenuAction != null)
                showMenuAction(previous.pause);
        }

        /// <summary>
        /// Nazev menu navrchu, or an empty string when no menu is open.
        /// </summary>
        public string GetActualMenu()
        {
            if (openedMenus.Count == 0)
                return string.Empty;
            return openedMenus[openedMenus.Count - 1];
        }

        #endregion
    }
}
