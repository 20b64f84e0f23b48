using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Preklady textu.
    /// <para>A language is a text asset Resources/Translations/&lt;language&gt; with one "key=text"
    /// per line; a key that is missing is returned as it is.</para>
    /// </summary>
    [CSingletonAttribute(useLazyInitialization: true)]
    public class CTranslation : CSingleton<CTranslation>
    {
        private const string translationsFolder = "Translations/";

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        /// <summary>
        /// Nastavi jazyk, e.g. "en"; an unknown language leaves no texts, so every key shows as
        /// itself.
        /// </summary>
        public void SetLanguage(string pLanguage)
        {
            texts.Clear();
            TextAsset asset = Resources.Load<TextAsset>(translationsFolder + pLanguage);
            if (asset == null)
            {
                CDebug.LogWarning("Translation " + pLanguage + " not found");
                return;
            }

            string[] lines = asset.text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                int separator = line.IndexOf('=');
                // Lines without a separator (blank lines) are skipped; the text may itself contain
                // '='.
                if (separator <= 0)
                    continue;
                texts[line.Substring(0, separator)] = line.Substring(separator + 1);
            }
        }

        /// <summary>
        /// Vrati preklad klice
        /// </summary>
        public string GetText(string pKey)
        {
            string text;
            if (texts.TryGetValue(pKey, out text))
                return text;
            return pKey;
        }
    }
}
