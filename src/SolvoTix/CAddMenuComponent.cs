/*
 * Keeps one menu's name, menu object and pause flag in private serialized fields, exposed through
 * getter-only properties, so code can read but not change them. Nothing here checks the values: an
 * empty name or a null menu is returned as it stands.
 */
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Zaznam jednoho menu pro <see cref="CMenuManager.AddMenu(CAddMenuComponent)"/>, nastaveny ve scene
    /// </summary>
    public class CAddMenuComponent : MonoBehaviour
    {
        [Tooltip("Povinne. Nazev menu, pod kterym se otevira")]
        [SerializeField] private string menuName;
        [Tooltip("Povinne. Objekt menu")]
        [SerializeField] private GameObject menu;
        [Tooltip("Hra je pozastavena, dokud je menu otevrene")]
        [SerializeField] private bool pause;

        public string MenuName
        {
            get { return menuName; }
        }

        public GameObject Menu
        {
            get { return menu; }
        }

        public bool Pause
        {
            get { return pause; }
        }
    }
}
