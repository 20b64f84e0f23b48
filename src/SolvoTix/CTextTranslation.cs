using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
    /// <summary>
    /// Text s prekladem klice: the Text on the same object shows <see cref="CTranslation.GetText"/>
    /// of the key, refreshed when the key is set and when the object is enabled.
    /// </summary>
    public class CTextTranslation : MonoBehaviour
    {
        [Tooltip("Klic prekladu")]
        [SerializeField] private string textKey;

        private Text text;

        public string key
        {
            get { return textKey; }
            set
            {
                textKey = value;
                Refresh();
            }
        }

        private void OnEnable()
        {
            Refresh();
        }

        private void Refresh()
        {
            if (string.IsNullOrEmpty(textKey))
                return;
            if (text == null)
                text = GetComponent<Text>();
            text.text = CTranslation.Instance.GetText(textKey);
        }
    }
}
