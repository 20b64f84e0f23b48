using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
    /// <summary>
    /// Zobrazovac FPS: once enabled, the Text shows the frames counted in each second of real time.
    /// </summary>
    public class CDisplayFps : MonoBehaviour
    {
        [Tooltip("Povinne. Text pro zobrazeni FPS")]
        [SerializeField] private Text fpsText;

        private bool counting;
        private int frames;
        private float elapsed;

        /// <summary>
        /// Zapne pocitadlo
        /// </summary>
        public void EnableCounter()
        {
            counting = true;
            frames = 0;
            elapsed = 0f;
        }

        private void Update()
        {
            if (!counting)
                return;

            frames++;
            elapsed += Time.unscaledDeltaTime;
            if (elapsed >= 1f)
            {
                fpsText.text = Mathf.RoundToInt(frames / elapsed) + " FPS";
                frames = 0;
                elapsed = 0f;
            }
        }
    }
}
