// Stands in for UnityEngine.UI.Graphic, Image and Text: nothing is drawn, the values stay readable.
using System;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;

        // Approximations: half the font size per character of the longest line, 1.2 per line.
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                    longest = Math.Max(longest, line.Length);
                return longest * fontSize * 0.5f;
            }
        }

        public float preferredHeight { get { return Lines().Length * fontSize * 1.2f; } }

        string[] Lines()
        {
            return string.IsNullOrEmpty(text) ? new string[0] : text.Split('\n');
        }
    }
}
