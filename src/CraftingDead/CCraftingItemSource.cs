/*
 * Shows one ingredient or product slot of a recipe as a block sprite and an amount text. The
 * displayed text is the only place the amount is stored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CraftingDead;
using SolvoTix;

namespace CraftingDead
{
/// <summary>
/// Position itemu v haézu obsahující data co se itemu týče
/// </summary>   
public class CCraftingItemSource : CMonoBehaviour
{
    #region Privátní proměné

    [SerializeField]
    [Tooltip("Obrazek, ktery se bude nastavovat, pokud neni nastavena surovina/produkt")]
    private Sprite resourceDefaultSprite;

    [SerializeField]
    [Tooltip("Komponenta zobrazujici obrazek suroviny/produktu")]
    private Image sourceIcon;

    [SerializeField]
    [Tooltip("Mnozstvi")]
    private Text sourceAmount;
    #endregion

    #region Metody třídy

    public void SetResource(EBlockType pBlockType, int pAmount)
    {
        if(pBlockType == EBlockType.None)
        {
            // For None the sprite is set to null, while ResetResource puts back the default
            // sprite.
            sourceIcon.sprite = null;
            sourceAmount.text = string.Empty;
            return;
        }

        sourceIcon.sprite = CConfigBlocks.GetBlockSprite(pBlockType);
        sourceAmount.text = pAmount.ToString();
    }

    public void AddAmount(int pAmount)
    {
        // Parses the amount currently shown, so the text must hold a number. After ResetResource
        // or SetResource(None) it is empty and int.Parse throws.
        sourceAmount.text = (int.Parse(sourceAmount.text) + pAmount).ToString();
    }

    public void ResetResource()
    {
        sourceIcon.sprite = resourceDefaultSprite;
        sourceAmount.text = string.Empty;
    }
    #endregion
}
}
