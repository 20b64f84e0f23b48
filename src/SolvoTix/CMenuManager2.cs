/*
 * Registers menu components by enum id and switches between them by activating their GameObjects.
 * ShowMenu hides the current menu unless the new menu's parent id equals the current id, so a
 * child opens on top of its parent.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace SolvoTix
{
	public class CMenuManager2 : CExtendedMonoBehaviour
	{		
		CMenuIdBase actualMenu;
		
		Dictionary<System.Enum, CMenuIdBase> menuDatabase = new Dictionary<System.Enum, CMenuIdBase>(new CEnumComparer());

		/// <summary>
		/// Keys match by integer value, so the value 3 from two different enum types counts as the
		/// same key.
		/// </summary>
		private class CEnumComparer : IEqualityComparer<System.Enum> {
			public bool Equals(System.Enum pX, System.Enum pY) {
				return Convert.ToInt32 (pX) == Convert.ToInt32 (pY);
			}
		
			public int GetHashCode(System.Enum pObj) {
				return Convert.ToInt32 (pObj);
			}
		}

		public void AddMenu(CMenuIdBase pMenu) {
			if (pMenu == null) {
				CDebug.LogWarning ("" + pMenu + " object is null !");
				return;
			}
			// Add throws if another menu already uses this id.
			menuDatabase.Add (pMenu.GetEnumId (), pMenu);
		}

		public void ShowMenu(System.Enum pMenuId) {			
			// Throws KeyNotFoundException for an id never passed to AddMenu.
			CMenuIdBase l_NewMenu = menuDatabase [pMenuId];			

			if (actualMenu != null) {
				Debug.Log (l_NewMenu.GetEnumParentId () + "--" + actualMenu.GetEnumId ());
				if (System.Object.Equals (l_NewMenu.GetEnumParentId (), actualMenu.GetEnumId ())) {
					Debug.Log ("ANO");
				}
				if (!System.Object.Equals (l_NewMenu.GetEnumParentId (), actualMenu.GetEnumId ())) {
					Debug.Log ("asas");
					CloseActualMenu ();
				}
			}

			actualMenu = menuDatabase [pMenuId];
			actualMenu.gameObject.SetActive (true);
		}

		public void CloseActualMenu() {
			if (actualMenu != null) {
				actualMenu.gameObject.SetActive (false);
			}
		}
	}
}
