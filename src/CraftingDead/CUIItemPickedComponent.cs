/*
 * One pop-up row showing a picked-up item's icon and count, which fades out on its own. PickedItem
 * resets it to opaque white at its default height and activates it. Update lowers the alpha each
 * frame and deactivates the object when the alpha runs out. Move shifts an active row up by
 * moveYPosition.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead {
    /// <summary>
    /// Reprezentuje jednu zobrazenou ziskanou polozku
    /// </summary>
    public class CUIItemPickedComponent : CMonoBehaviour
    {
        [Tooltip("Obrazek ramecku pridane polozky")]
        [SerializeField]
        private Image image;
        [Tooltip("Obrazek pridane polozky")]
        [SerializeField]
        private Image itemImage;
        [Tooltip("Pocet pridanych kusu polozky")]
        [SerializeField]
        private Text itemText;

        [Tooltip("Rychlost zobrazeni/skryti polozky")]
        [SerializeField]
        private float fadeSpeed;

        [Tooltip("Pozice UI polozky")]
        [SerializeField]
        private float defaultYPosition;
        [Tooltip("Kam se bude UI polozky pohybovat na Y ose")]
        [SerializeField]
        private float moveYPosition;

        //===PUBLIC METHODS===
        private void Update()
        {
            // The frame image's alpha drives all three elements; with fadeSpeed 0.5, the alpha
            // falls from 1 to 0 in about 2 s.
            Color tempColor = image.color;
            tempColor.a -= fadeSpeed * Time.deltaTime;
            if(tempColor.a > 0)
            {
                image.color = tempColor;
                itemImage.color = tempColor;
                itemText.color = tempColor;
            } else
            {
                // Once the row is inactive, Update stops running until PickedItem activates it
                // again.
                gameObject.SetActive(false);
            }
        }

        public void PickedItem(EBlockType pType, int pAmount = 1)
        {
            itemImage.sprite = CConfigBlocks.GetBlockSprite(pType);
            itemText.text = "+" + pAmount;
            image.color = Color.white;
            itemImage.color = Color.white;
            itemText.color = Color.white;
            transform.localPosition = new Vector3(transform.localPosition.x, defaultYPosition);
            gameObject.SetActive(true);
        }
        //Při posunu UI komponentu nahoru
        public void Move()
        {
            // Inactive rows keep their position; PickedItem resets it when they are reused.
            if(gameObject.activeSelf)
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + moveYPosition);
        }
    }

}
