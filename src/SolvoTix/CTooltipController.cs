/*
 * Shows text tooltips one at a time from a FIFO queue, fading a Text and its background Image in
 * and out with LeanTween. AddTooltip enqueues an item, and Update starts the next one only while
 * isShowing is false. That flag stays true from dequeue until the background fade-out completes,
 * so tooltips never overlap. Awake hides both graphics and creates the queue, so it has to run
 * before AddTooltip or QueueSize are used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
    public class CTooltipController : MonoBehaviour
    {
        [Tooltip("Pruhlednost zobrazeneho textu")]
        [SerializeField] private float alphaText = 1f;
        [Tooltip("Pruhlednost zobrazeneho pozadi")]
        [SerializeField] private float alphaBg = 0.5f;
        [Tooltip("Doba prechodu zobrazeni/skryti napovedy")]
        [SerializeField] private float fadeTime = 0.25f;
        [Tooltip("Velikost okraje ramecku napovedy")]
        [SerializeField] private Vector2 borderSize = new Vector2(30, 5);
        [Tooltip("Povinne. Objekt zobrazujici tooltipText napovedy.")]
        [SerializeField] private Text tooltipText = null;
        [Tooltip("Povinne. Pozadi napovedy.")]
        [SerializeField] private Image tooltipBg = null;

        /// <summary>
        /// Created in Awake and null before that.
        /// </summary>
        private Queue<STooltipData> waitingList = null;
        private bool isShowing = false;
        private Vector2 tooltipSize;

        public int QueueSize
        {
            get
            {
                if (isShowing)
                {
                    // The tooltip currently on screen counts too, so two queued plus one showing
                    // gives 3.
                    return waitingList.Count + 1;
                }
                return waitingList.Count;
            }
        }

        private void Awake()
        {
            if (!this.IsAssigned(tooltipText))
            {
                CDebug.LogError("Prirad Text komponentu, na ktere se bude zobrazovat text napovedy");
            }

            if (!this.IsAssigned(tooltipBg))
            {
                CDebug.LogError("Prirad Image komponentu, na ktere se bude zobrazovat pozadi napovedy");
            }

            // Both graphics start fully transparent, so nothing is visible until the first
            // fade-in.
            Color newAlpha = tooltipText.color;
            newAlpha.a = 0;
            tooltipText.color = newAlpha;
            newAlpha = tooltipBg.color;
            newAlpha.a = 0;
            tooltipBg.color = newAlpha;
            isShowing = false;

            waitingList = new Queue<STooltipData>();
        }

        private void Update()
        {
            // isShowing is set before the coroutine starts so that the next frame cannot dequeue a
            // second item.
            if (waitingList.Count > 0 && !isShowing)
            {
                isShowing = true;
                var data = waitingList.Dequeue();
                StartCoroutine(ShowTooltip(data));
            }
        }
        /// <summary>
        /// Nastveni zpusobu zobrazeni
        /// </summary>
        /// <param name="pAlphaText">Pruhlednost textu</param>
        /// <param name="pAlphaBg">Pruhlednost pozadi</param>
        /// <param name="pTweenTime">Doba plynuleho prechodu v sekundach</param>
        public void SetParams(float pAlphaText, float pAlphaBg, float pTweenTime)
        {
            // A non-positive time leaves all three settings untouched, not only the fade time.
            if (pTweenTime <= 0)
            {
                CDebug.Log("Tooltip ma nulovy cas");
                return;
            }

            alphaText = pAlphaText;
            alphaBg = pAlphaBg;
            fadeTime = pTweenTime;

            // Alphas are clamped to 0..1, so 1.5 becomes 1 and -0.2 becomes 0.
            if (pAlphaText > 1f)
            {
                alphaText = 1;
            }
            else if (pAlphaText < 0)
            {
                alphaText = 0f;
            }

            if (pAlphaBg > 1f)
            {
                alphaBg = 1;
            }
            else if (pAlphaBg < 0)
            {
                alphaBg = 0f;
            }
        }
        /// <summary>
        /// Pridani do fronty pro postupne zobrazeni
        /// </summary>
        /// <param name="pText">Text napovedy</param>
        /// <param name="pTime">Doba zobrazeni tooltipu</param>
        public void AddTooltip(string pText, float pTime = 4f)
        {
            waitingList.Enqueue(new STooltipData(pText, pTime));
        }
        /// <summary>
        /// Pridani do fronty pro postupne zobrazeni
        /// </summary>
        /// <param name="pTooltipData">Data pro tooltip</param>
        public void AddTooltip(STooltipData pTooltipData)
        {
            waitingList.Enqueue(pTooltipData);
        }

        private IEnumerator ShowTooltip(STooltipData pTooltipData)
        {
            tooltipText.text = pTooltipData.text;
            // Waiting one frame lets the Text lay out the new string, so preferredWidth and
            // preferredHeight describe it rather than the previous text.
            yield return null;

            tooltipSize.x = tooltipText.preferredWidth;
            tooltipSize.y = tooltipText.preferredHeight;
            // The panel is sized to the text plus borderSize, so 200x40 text with the default 30x5
            // border gives 230x45.
            transform.GetComponent<RectTransform>().sizeDelta = tooltipSize + borderSize;
            LeanTween.textAlpha(tooltipText.rectTransform, alphaText, fadeTime);
            LeanTween.alpha(tooltipBg.rectTransform, alphaBg, fadeTime);

            // Hands HideTooltip and the item's display time to the Timer extension, and the
            // tooltip stays visible until HideTooltip runs.
            this.Timer(HideTooltip, pTooltipData.time, true);
        }

        private void HideTooltip()
        {
            LeanTween.textAlpha(tooltipText.rectTransform, 0, fadeTime);
            // Only the completion of the background fade releases isShowing, so the next queued
            // tooltip waits for the fade-out to finish.
            LeanTween.alpha(tooltipBg.rectTransform, 0, fadeTime).setOnComplete(() => isShowing = false);
        }
    }
}
