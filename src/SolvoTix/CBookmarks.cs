using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
    /// <summary>
    /// Prepinani zalozek (tabs): one content object is shown at a time and its button is
    /// highlighted.
    /// </summary>
    public class CBookmarks : MonoBehaviour
    {
        [Tooltip("Povinne. Obsah jednotlivych zalozek")]
        [SerializeField] private GameObject[] bookmarks;
        [Tooltip("Povinne. Tlacitka zalozek, ve stejnem poradi jako obsah")]
        [SerializeField] private Image[] buttons;
        [Tooltip("Barva tlacitka aktivni zalozky")]
        [SerializeField] private Color activeColor = new Color(1f, 1f, 1f, 1f);
        [Tooltip("Barva tlacitek ostatnich zalozek")]
        [SerializeField] private Color inactiveColor = new Color(0.6f, 0.6f, 0.6f, 1f);

        /// <summary>
        /// Index of the shown bookmark.
        /// </summary>
        public int activeBookmark { get; private set; }

        /// <summary>
        /// Zobrazi zalozku pIndex a skryje ostatni
        /// </summary>
        public void SetBookmark(int pIndex)
        {
            activeBookmark = pIndex;
            for (int i = 0; i < bookmarks.Length; i++)
            {
                bookmarks[i].SetActive(i == pIndex);
            }
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].color = i == pIndex ? activeColor : inactiveColor;
            }
        }
    }
}
