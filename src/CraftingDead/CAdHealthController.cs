using SolvoTix;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead {
    /// <summary>
    /// Ovlada chovani UI prvku za shlednuti videa pro doplneni zdravi
    /// </summary>
    public class CAdHealthController : CMonoBehaviour {
        //Prodleva mezi zobrazenimi tlacitka
        private const float buttonDelay = 20f;
        //Mnozstvi ziskaneho zdravi
        private const int healthGained = 50;

        [Tooltip("Tlacitko na zisk zivota za shlednuti reklamy")]
        [SerializeField]
        private Button healthButton;
        [Tooltip("Text mnozstvi ziskaneho zdravi")]
        [SerializeField]
        private Text healthText;

        private float delayAdHealthButton;
        private Coroutine coroutine;
        private CDamageEnemyHandler playerDamageHandler;

        //===PUBLIC METHODS===
        public void Init() {
            // Starting at minus the delay makes CanShow true right after the scene starts, because
            // Time.time is not negative.
            delayAdHealthButton = -buttonDelay;
            healthText.text = "+" + healthGained;
            playerDamageHandler = CInGameController.Instance.playerManager.damageHandler;
        }

        /// <summary>
        /// Zjisti zda je UI display OK z hlediska delay
        /// </summary>
        /// <returns></returns>
        private bool CanShow() {
            // True once more than buttonDelay seconds (20) have passed since the last reward.
            return delayAdHealthButton + buttonDelay < Time.time;
        }

        public void HideButton() {
            gameObject.SetActive(false);
            // Hiding stops a pending check, so ShowButton may start a new one.
            coroutine = null;
        }

        public void ShowButton() {
            // Guards against starting a second check while one is running or while the button is
            // already visible.
            if(coroutine != null || gameObject.activeSelf) return;
            // The button is shown only when the player is not at full health, and the check runs
            // only while it is shown.
            gameObject.SetActive(playerDamageHandler.health < playerDamageHandler.maxHealth);
            if(gameObject.activeSelf) coroutine = StartCoroutine(CheckCoroutine());
        }

        /// <summary>
        /// Korutina ktera ceka na pripravenou reklamu a po uplynuti prodlevy povoli tlacitko.
        /// </summary>
        /// <returns></returns>
        private IEnumerator CheckCoroutine() {
            healthButton.interactable = false;
            // One frame first, so ShowButton has stored the handle before it is cleared below.
            yield return null;
            // Waits one frame at a time until the ad controller reports an ad ready.
            while (!CCraftingDead.Instance.adController.adForHealthReady) {
                yield return null;
            }
            if(CanShow()) {
                //Povol button
                healthButton.interactable = true;
                // Clearing the handle allows ShowButton to start a new check later.
                coroutine = null;
            }
            else {
                // Inside the cooldown it waits a full buttonDelay, not only the time that remains.
                this.Timer(() => {
                    //Povol button
                    healthButton.interactable = true;
                    coroutine = null;
                }, buttonDelay, true);
            }
        }
        
        /// <summary>
        /// Callback na tlacitko jehoz stiskem muzete zhlednout reklamu ze ktere vam prida do zivota
        /// </summary>
        public void ButtonShowAdAction()
        {
            //Zobraz reklamu
            CCraftingDead.Instance.adController.ShowAdForHealth(() => {
                CInGameController.Instance.playerManager.GainHealth(healthGained);
                // Records the reward time, which starts the cooldown read by CanShow.
                delayAdHealthButton = Time.time;
                if(playerDamageHandler.health < playerDamageHandler.maxHealth)
                {
                    this.Timer(() => {
                        //Povol button
                        healthButton.interactable = true;
                    }, buttonDelay, true);
                    // Disabled straight after the timer is scheduled; the timer enables it again
                    // 20 seconds later.
                    healthButton.interactable = false;
                }
                else { //Skryj komponentu
                    // At full health the button is hidden, and ShowButton has to be called to
                    // bring it back.
                    gameObject.SetActive(false);
                }
            });
        }
    }
}
