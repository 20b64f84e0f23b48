using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using SolvoTix;

namespace CraftingDead
{
    /// <summary>
    /// Kody polozek v inventari
    /// </summary>
    public class CInventoryItemComponent : CMonoBehaviour
    {
        /// <summary>
        /// obrazek ohraniceni polozky
        /// </summary>
        [Tooltip("Obrazek polozky")]
        [SerializeField]
        private Image frameImage;

        /// <summary>
        /// obrazek polozky
        /// </summary>
        [Tooltip("Obrazek ohraniceni polozky")]
        [SerializeField]
        private Image itemImage;

        /// <summary>
        /// pocet kusu polozky
        /// </summary>
        [Tooltip("Pocet kusu polozky")]
        [SerializeField]
        private Text itemAmountText;

        /// <summary>
        /// uz na pomocne bar je (0 - neni, 1 - je na baru)
        /// </summary>
        public bool isInInventory;

        /// <summary>
        /// trida, ve ktere je tento komponent
        /// </summary>
        public CInventoryMenuScript inventoryMenuScript;

        /// <summary>
        /// The selection pulse scales the tile up to 120 percent and then back to normal size.
        /// </summary>
        private static Vector3 scaleSize = Vector3.one * 1.2f;

        private LTDescr tween;

        /// <summary>
        /// typ polozky
        /// </summary>
        public EBlockType type
        {
            get; set;
        }

        /// <summary>
        /// inicializace polozky v inventari
        /// </summary>
        /// <param name="pParent">trida nad touto </param>
        /// <param name="pType">typ polozky</param>
        /// <param name="pItemAmount">pocet polozek, pokud je -1, nezobrazuje se pocet</param>
        public void Init(CInventoryMenuScript pParent, EBlockType pType, int pItemAmount)
        {
            inventoryMenuScript = pParent;
            type = pType;

            itemImage.sprite = CConfigBlocks.GetBlockSprite(type);
            isInInventory = true;

            // A negative amount hides the count label entirely.
            if (pItemAmount < 0)
            {
                itemAmountText.gameObject.SetActive(false);
            }
            else
            {
                itemAmountText.gameObject.SetActive(true);
                // Counts are shown only in survival mode; creative and editor modes show an empty
                // label.
                switch (CInGameController.Instance.gameMode)
                {
                    case CCraftingDead.EGameMode.SurvivalMode:
                        itemAmountText.text = pItemAmount.ToString();
                        break;
                    case CCraftingDead.EGameMode.CreativeMode:
                    case CCraftingDead.EGameMode.EditorPoi:
                    case CCraftingDead.EGameMode.EditorMap:
                        itemAmountText.text = string.Empty;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// klik na polozku - spusteni pro vyber pro menu dolni polozky
        /// </summary>
        public void Select()
        {
            inventoryMenuScript.SelectedItem(this);
            if (this.enabled)
            {
                // Any running tween is cancelled first, so quick repeated clicks cannot leave the
                // tile scaled up.
                if (tween != null)
                    tween.cancel();
                tween = LeanTween.scale(this.gameObject, scaleSize, 0.1f);
                tween.setOnComplete(() =>
                {
                    tween = LeanTween.scale(this.gameObject, Vector3.one, 0.1f);
                });
            }
        }

        /// <summary>
        /// Nastav obrazek ohraniceni
        /// </summary>
        /// <param name="pImage"></param>
        public void SetFrameImage(Sprite pImage)
        {
            this.frameImage.sprite = pImage;
        }

        /// <summary>
        /// schovej se v inventari
        /// </summary>
        public void Hide()
        {
            this.gameObject.SetActive(false);
            isInInventory = false;
        }

        /// <summary>
        /// zmen pocet polozek na zobrazeni
        /// </summary>
        /// <param name="pAmount"></param>
        public void ChangeAmountText(int pAmount)
        {
            // Zero or negative amounts leave the label unchanged.
            if (pAmount > 0)
            {
                this.itemAmountText.text = pAmount.ToString();
            }
        }

        // je stejny, kdyz typy jsou stejne
        public override bool Equals(object obj)
        {
            // Two tiles are equal when their block types match, so collections treat tiles of the
            // same type as duplicates.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            CInventoryItemComponent other = (CInventoryItemComponent)obj;
            return (other.type == this.type);
        }

        // hashcode podle typu
        public override int GetHashCode()
        {
            // The hash uses only the type, to match Equals.
            return type.GetHashCode();
        }
    }
}
