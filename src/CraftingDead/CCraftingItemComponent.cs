/*
 * Fills one crafting recipe tile from configuration data: the product sprite, the translated name
 * key, an ability icon and value chosen by the recipe's tab, the crafting time and the icon of the
 * required source. Init must run before Select or SetActive, because it caches the crafting
 * manager and the tile's own Image. Select passes the tile to the crafting manager. SetActive
 * shows or hides the tile and fades its images to show whether the recipe is available.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CraftingDead;
using SolvoTix;

namespace CraftingDead
{
/// <summary>
/// Komponenta, která se umisťuje do Prefabu s haez
/// </summary> 
public class CCraftingItemComponent : CMonoBehaviour
{
    #region Privátní proměné

    [SerializeField]
    [Tooltip("Obrazek polozky")]
    private Image itemImage;

    [SerializeField]
    [Tooltip("Nazev polozky")]
    private CTextTranslation itemName;

    [SerializeField]
    [Tooltip("Ikona vlastnosti polozky")]
    private Image abilityIcon;

    [SerializeField]
    [Tooltip("Ikona pozadovaneho zdroje crafteni")]
    private Image sourceIcon;

    [SerializeField]
    [Tooltip("Hodnota vlastnosti polozky")]
    private Text abilityNum;

    [SerializeField]
    [Tooltip("Jak dlouho se bude craftit")]
    private Text productTime;

    [SerializeField]
    [Tooltip("Transform komponenty s casem")]
    private Transform timeTransform;

    [SerializeField]
    [Tooltip("Seznam pouzitelnych ikon vlastnosti polozky")]
    private Sprite[] abilityIcons;

    [SerializeField]
    [Tooltip("Seznam pouzitelnych ikon zdroje crafteni")]
    private Sprite[] sourceIcons;

    /// <summary>
    /// Offset for the time label when the recipe needs no crafting source. It moves the label up 20
    /// units into the space left by the hidden source icon.
    /// </summary>
    private static Vector3 noSourceTimeOffset = new Vector3(0f, 20f, 0f);
    private CCraftingManager craftingManager;
    private Image image;
    #endregion

    #region Přístupné proměné

    public ECraftingCombo CraftCombo { get; private set; }
    public bool IsFavorite { get; set; }
    public EBlockType Type { get; private set; }
    public float ProductTime { get; private set; }
    public bool IsActive { get; private set; }
    #endregion

    #region Metody třídy

    /// <summary>
    /// Metoda v níž se nastavují prvotní komponenty atributu itemu
    /// </summary>
    public void Awake()
    {
        CAssert.AutoCheck(this);
    }

    /// <summary>
    /// Funkce která inicializuje požadované komponenty prefabu
    /// </summary>
    /// <param name="pCraftCombo">Kombinace craftingu</param>
    public void Init(ECraftingCombo pCraftCombo, EBlockType pType)
    {
        // Takes the crafting manager from the cross menu singleton, so that menu must already
        // exist when tiles are initialised.
        craftingManager = CInGameController.Instance.crossMenu.GetCraftManager();
        image = GetComponent<Image>();
        CraftCombo = pCraftCombo;

        itemImage.sprite = CConfigBlocks.GetBlockSprite(pType);
        itemName.key = "CrossMenu.CraftItem." + pType.ToString();

        // abilityIcons is indexed by tab: Block is 0, Food is 1, Armor is 2 and Weapon is 3. For
        // any other tab, the icon and value keep what the prefab already had.
        switch(CConfigCrafting.GetComboCategoryTab(pCraftCombo))
        {
            case ECraftingTab.Block:
                abilityIcon.sprite = abilityIcons[0];
                abilityNum.text = CConfigBlocks.GetBlockData(pType).maxHealth.ToString();
                break;

            case ECraftingTab.Food:
                abilityIcon.sprite = abilityIcons[1];
                abilityNum.text = CConfigBlocks.GetFoodData(pType).ToString();
                break;

            case ECraftingTab.Armor:
                abilityIcon.sprite = abilityIcons[2];
                abilityNum.text = CConfigBlocks.GetBlockData(pType).maxHealth.ToString();
                break;

            case ECraftingTab.Weapon:
                abilityIcon.sprite = abilityIcons[3];
                abilityNum.text = CConfigWeapons.GetWeaponInfo(pType).damage.ToString();
                break;
        }

        SCraftingProduct craftingProduct;
        // The TryGetValue result is ignored. For a recipe missing from the table, craftingProduct
        // stays default, so the time is 0 and the text reads "00:00".
        CConfigCrafting.craftingCombosProducts.TryGetValue(pCraftCombo, out craftingProduct);
        ProductTime = craftingProduct.produceTime;
        // The part after the colon is hundredths of a second. For example, 12.345 gives 12 whole
        // seconds and 0.345 × 100 = 34, so the text is "12:34".
        int miliSeconds = (int)((craftingProduct.produceTime - (int) craftingProduct.produceTime) * 100);
        productTime.text = ((int) craftingProduct.produceTime).ToString("00") + ":" +  miliSeconds.ToString("00");

        switch (CConfigCrafting.GetComboSource(pCraftCombo))
        {
            case ECraftingSource.CraftingTable:
                sourceIcon.sprite = sourceIcons[0];
                sourceIcon.enabled = true;
                break;

            case ECraftingSource.Furnace:
                sourceIcon.sprite = sourceIcons[1];
                sourceIcon.enabled = true;
                break;

            default:
                sourceIcon.enabled = false;
                // The offset is added to the current position, so every Init on this same object
                // that takes this branch moves the label up by another 20 units.
                timeTransform.localPosition += noSourceTimeOffset;
                break;

        }

        Type = pType;

        IsFavorite = CConfigCrafting.GetComboFavoriteInfo(pCraftCombo);
    }

    /// <summary>
    /// Metoda pro výběr crafting itemu (slouží pro EventSystem)
    /// </summary>
    public void Select()
    {
        craftingManager.OnSelectItem(this);
    }

    /// <summary>
    /// A hidden tile returns right after deactivation and keeps its previous IsActive. For a
    /// visible tile, IsActive is set before the range check. An intensity outside 0 to 1 is logged
    /// and leaves the alpha unchanged. Otherwise, 0.5 makes the tile background, item image and
    /// ability icon half transparent, while the texts keep their alpha.
    /// </summary>
    public void SetActive(bool isActivePrefab, bool pActive = false, float pIntensity = 1)
    {
        gameObject.SetActive(isActivePrefab);

        if(!isActivePrefab)
        {
            return;
        }

        IsActive = pActive;

        if (pIntensity < 0 || pIntensity > 1)
        {
            Debug.Log("Hodnota pruhlednosti musi byt v rozmezi 0 a 1");
            return;
        }
        Color color = image.color;
        color.a = pIntensity;
        image.color = color;

        color = itemImage.color;
        color.a = pIntensity;
        itemImage.color = color;

        color = abilityIcon.color;
        color.a = pIntensity;
        abilityIcon.color = color;

    }
    #endregion
}
}
