/*
 * Loading screen that shows generation progress as a whole percentage; Show and Hide switch its
 * object on and off.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
    /// <summary>
    /// Reprezentuje UI nacitaci obrazovky
    /// </summary>
    public class CUILoadingScreen : CMonoBehaviour
    {
        [Tooltip("Zobrazuje stav nacitani sveta")]
        [SerializeField]
        private Text progressText;

        private int lastProgress;

        //===PUBLIC METHODS===
        public void Awake()
        {
            CAssert.IsAssigned(progressText, transform);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void SetProgress(float pProgress)
        {
            // The value is already a percentage: 42.6 shows "43 %". The text is rewritten only
            // when the rounded value changes, and lastProgress starts at 0.
            int intPercentage = Mathf.RoundToInt(pProgress);
            if (intPercentage == lastProgress) return;
            progressText.text = intPercentage + " %";
            lastProgress = intPercentage;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
