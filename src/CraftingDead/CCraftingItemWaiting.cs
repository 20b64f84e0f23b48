/*
 * Shows one slot of the crafting queue: the product icon, the remaining time and a count text
 * shaped like "3x". The timer is kept as a start time plus a duration, and Update redraws the
 * remaining time every frame while a coroutine is attached. Coroutines are stopped on
 * playerManager.liveCoroutines, so they are expected to run there. SetItem copies another slot's
 * full state, and ResetTimer returns the slot to empty. The count is stored only as text, which is
 * parsed back by dropping its last character.
 */
using UnityEngine;
using UnityEngine.UI;
using CraftingDead;
using SolvoTix;

namespace CraftingDead
{
/// <summary>
/// Prvek v listu produktů (čekající prvek)
/// </summary>   
public class CCraftingItemWaiting : CMonoBehaviour
{
    #region Privátní proměné

    [SerializeField]
    [Tooltip("Ikona, ktera se nastavi, pokud se na dane pozici nic necrafti")]
    private Sprite itemDefaultIcon;

    [SerializeField]
    [Tooltip("Komponenta ikony, ktera zobrazuje produkt")]
    private Image itemIcon;

    [SerializeField]
    [Tooltip("Jak dlouho se jeste bude craftit")]
    private Text timeText;

    [SerializeField]
    [Tooltip("Kolik se toho bude craftit")]
    private Text multiplier;

    private float time;
    private Coroutine coroutine;
    private EBlockType productType;
    private ECraftingCombo craftingCombo;
    private float produceTime;
    #endregion

    #region Přístupné proměné
    public float ProduceTime
    {
        get { return produceTime; }
        private set { produceTime = value; }
    }

    public EBlockType ProductType
    {
        get { return productType; }
        private set { productType = value; }
    }

    public ECraftingCombo CraftCombo
    {
        get { return craftingCombo; }
        private set { craftingCombo = value; }
    }

    public int Amount
    {
        get;
        private set;
    }
    #endregion

    #region Metody třídy

    // Use this for initialization
    void Awake()
    {
        coroutine = null;
        produceTime = 0;
        time = 0;

        multiplier.text = string.Empty;
        timeText.text = "00:00";
    }

    // Update is called once per frame
    void Update()
    {
        if (coroutine != null)
        {
            // The remaining time is start plus duration minus now. A slot started at 100 s with a
            // 5 s product, viewed at 102.5 s, shows "02:50". Once the time passes zero the text
            // stops updating.
            float craftTime = time + produceTime - Time.time;
            if (craftTime > 0)
            {
                int miliSeconds = (int)((craftTime - (int)craftTime) * 100);
                timeText.text = ((int)craftTime).ToString("00") + ":" + miliSeconds.ToString("00");
            }
        }
    }

    public void SetParams(ECraftingCombo pCraftCombo, SCraftingProduct pProduct, int pAmount = 1)
    {
        craftingCombo = pCraftCombo;
        productType = pProduct.product.blockType;
        produceTime = pProduct.produceTime;
        itemIcon.sprite = CConfigBlocks.GetBlockSprite(pProduct.product.blockType);
        int miliSeconds = (int)((produceTime - (int)produceTime) * 100);
        timeText.text = ((int)produceTime).ToString("00") + ":" + miliSeconds.ToString("00");

        // The count is written only into an empty slot, so a repeated SetParams keeps the existing
        // count and AddMultiplier must be used to raise it.
        if(multiplier.text == string.Empty)
        {
            multiplier.text = pAmount + "x";
        }
        // Amount comes from the product definition, not from pAmount, which only feeds the count
        // text.
        Amount = pProduct.product.amount;
    }

    public void SetTimer(Coroutine pCoroutine)
    {
        if (coroutine != null)
        {
            // Stops any coroutine already attached to this slot before the new one replaces it.
            // The start time is taken from this call.
            CInGameController.Instance.playerManager.liveCoroutines.StopCoroutine(coroutine);
        }

        time = Time.time;
        coroutine = pCoroutine;
    }

    public bool IsTimerDone()
    {
        if (time + produceTime - Time.time > 0)
            return false;

        return true;
    }

    /// <summary>
    /// Copies the timer, coroutine reference, product and texts, so after the copy both slots refer
    /// to the same coroutine until one of them is reset.
    /// </summary>
    public void SetItem(CCraftingItemWaiting item)
    {
        coroutine = item.coroutine;
        Amount = item.Amount;
        craftingCombo = item.CraftCombo;
        produceTime = item.ProduceTime;
        productType = item.ProductType;
        time = item.time;
        itemIcon.sprite = item.itemIcon.sprite;
        timeText.text = item.timeText.text;
        multiplier.text = item.multiplier.text;
    }

    public bool IsSetTimer()
    {
        // A slot counts as occupied while its duration is positive. ResetTimer sets it to 0.
        return (produceTime > 0);
    }

    public void AddMultiplier(int pMultiplier = 1)
    {
        // Strips the trailing "x" and adds: "3x" plus 1 becomes "4x". An empty count text makes
        // int.Parse throw.
        multiplier.text = (int.Parse(multiplier.text.Substring(0, multiplier.text.Length - 1)) + pMultiplier).ToString() + "x";
    }
    public void SubMultiplier(int pMultiplier = 1)
    {
        int subRes = (int.Parse(multiplier.text.Substring(0, multiplier.text.Length - 1)) - pMultiplier);

        // When the count would reach zero or below, the whole slot is reset, which also stops its
        // coroutine.
        if(subRes <= 0)
        {
            ResetTimer();
            return;
        }

        multiplier.text = subRes.ToString() + "x";
    }

    public int GetMultiplier()
    {
        if(multiplier.text.Length > 0)
        {
            return int.Parse(multiplier.text.Substring(0, multiplier.text.Length - 1));
        }
        // An empty slot returns -1 rather than 0.
        return -1;
    }

    /// <summary>
    /// With pResetTimer false, the coroutine keeps running but the slot forgets its reference.
    /// </summary>
    public void ResetTimer(bool pResetTimer = true)
    {
        if (coroutine != null && pResetTimer)
        {
            CInGameController.Instance.playerManager.liveCoroutines.StopCoroutine(coroutine);
        }

        craftingCombo = ECraftingCombo.None;
        coroutine = null;
        time = Time.time;
        produceTime = 0;

        productType = EBlockType.None;

        itemIcon.sprite = itemDefaultIcon;
        timeText.text = "00:00";

        multiplier.text = string.Empty;
    }
    #endregion
}
}
