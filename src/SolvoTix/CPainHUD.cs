using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace SolvoTix
{
    /// <summary>
    /// HUD bolesti: a red flash on damage, arrows toward whoever dealt it, the death screen fading
    /// in, and a head shake that <see cref="Mobile.CMouseLook"/> adds to the view.
    /// <para>The Update methods are called from the player's OnGUI and advance the state by the
    /// frame time.</para>
    /// </summary>
    public class CPainHUD : MonoBehaviour
    {
        /// <summary>
        /// Otres hlavy: a random view offset whose size drops back to zero over time.
        /// </summary>
        [Serializable]
        public class CShakeController
        {
            [Tooltip("Otres ve stupnich za bod poskozeni")]
            [SerializeField] private float shakePerDamage = 0.1f;
            [Tooltip("Ubytek otresu ve stupnich za sekundu")]
            [SerializeField] private float fadeSpeed = 4f;

            private float strength;

            /// <summary>
            /// Offset added to the view this frame: x turns, y pitches, in degrees.
            /// </summary>
            public Vector2 shakeOffset { get; private set; }

            /// <summary>
            /// A stronger hit raises the shake; a weaker one does not lower it.
            /// </summary>
            public void Shake(int pDamage)
            {
                strength = Mathf.Max(strength, pDamage * shakePerDamage);
            }

            public void Update(float pDeltaTime)
            {
                strength = Mathf.MoveTowards(strength, 0f, fadeSpeed * pDeltaTime);
                shakeOffset = strength > 0f ? new Vector2(Random.Range(-strength, strength), Random.Range(-strength, strength)) : Vector2.zero;
            }
        }

        /// <summary>
        /// Sipka ke zdroji poskozeni
        /// </summary>
        private class CInflictorArrow
        {
            public Transform source;
            public float timeLeft;
        }

        public CShakeController shakeController = new CShakeController();

        [Tooltip("Pruhlednost zablesku za bod poskozeni")]
        [SerializeField] private float flashPerDamage = 0.02f;
        [Tooltip("Ubytek pruhlednosti zablesku za sekundu")]
        [SerializeField] private float flashFadeSpeed = 0.5f;
        [Tooltip("Doba zobrazeni sipky ke zdroji poskozeni")]
        [SerializeField] private float arrowTime = 2f;
        [Tooltip("Doba zatmeni obrazovky po smrti")]
        [SerializeField] private float deathFadeTime = 2f;

        private readonly List<CInflictorArrow> arrows = new List<CInflictorArrow>();
        private float flashAlpha;
        private float deathAlpha;
        private bool dead;

        private void Update()
        {
            shakeController.Update(Time.deltaTime);
        }

        /// <summary>
        /// Zablesk po zasahu, e.g. 25 damage adds 0.5 alpha; a source gets an arrow for arrowTime.
        /// </summary>
        /// <param name="pDamage">Poskozeni</param>
        /// <param name="pSource">Zdroj poskozeni, may be null</param>
        public void HUDDamageFlash(int pDamage, Transform pSource)
        {
            flashAlpha = Mathf.Clamp01(flashAlpha + pDamage * flashPerDamage);
            if (pSource == null)
                return;

            for (int i = 0; i < arrows.Count; i++)
            {
                if (arrows[i].source == pSource)
                {
                    arrows[i].timeLeft = arrowTime;
                    return;
                }
            }
            arrows.Add(new CInflictorArrow { source = pSource, timeLeft = arrowTime });
        }

        public void ShakeWithHead(int pDamage)
        {
            shakeController.Shake(pDamage);
        }

        public void UpdatePainFlash()
        {
            flashAlpha = Mathf.MoveTowards(flashAlpha, 0f, flashFadeSpeed * Time.deltaTime);
        }

        /// <summary>
        /// Arrows expire after arrowTime, or when their source is gone.
        /// </summary>
        public void UpdateInflictorArrows()
        {
            for (int i = arrows.Count - 1; i >= 0; i--)
            {
                arrows[i].timeLeft -= Time.deltaTime;
                if (arrows[i].timeLeft <= 0f || arrows[i].source == null)
                    arrows.RemoveAt(i);
            }
        }

        /// <summary>
        /// The death screen fades in over deathFadeTime after DeadStart.
        /// </summary>
        public void UpdateDeathTexture()
        {
            if (dead)
                deathAlpha = Mathf.MoveTowards(deathAlpha, 1f, Time.deltaTime / deathFadeTime);
        }

        /// <summary>
        /// Smrt hrace: the pain marks are cleared and the death screen starts.
        /// </summary>
        public void DeadStart()
        {
            dead = true;
            deathAlpha = 0f;
            flashAlpha = 0f;
            arrows.Clear();
        }

        /// <summary>
        /// Ozivene hrace: the death screen goes away.
        /// </summary>
        public void DeadStop()
        {
            dead = false;
            deathAlpha = 0f;
        }
    }
}
