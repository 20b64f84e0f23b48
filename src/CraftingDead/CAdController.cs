using UnityEngine;
using System.Collections;
using System;
using GoogleMobileAds.Api;
using SolvoTix;

namespace CraftingDead {

    /// <summary>
    /// Controller to showing Ads every 1 minute playing during the game.
    /// </summary>
    public class CAdController : MonoBehaviour {
            
        private AdMob adMob;
        private AdColonyAds adColony;
        private AdSize adMobBannerSize;
        private SupersonicAds supersonic;

        private EState state;

        /// <summary>
        /// Last shown ad time.
        /// </summary>
        private float lastAdTime;
        private float time;


        #region Unity lifetime functions

        public void Awake() {
            // Load last ad time
            lastAdTime = CPlayerPrefsX.GetFloat("lastAdTime", 0f);

            adColony = new AdColonyAds();
            adMob = new AdMob();
            // The banner is scaled by the screen's dpi; a dpi of 0 (unknown) keeps it at 640x100.
            float dpi = Screen.dpi > 0f ? Screen.dpi : 180f;
            adMobBannerSize = new AdSize((int)(640f * 180f / dpi), (int)(100f * 180f / dpi));

            supersonic = new SupersonicAds();

            adMob.CreateInterstitialAd();
        }

        #endregion


        /// <summary>
        /// Start countdown before ads could be shown. Disabled during
        /// menu overlay, save feature, pausa, etc.
        /// </summary>
        public void StartDisplayingAds() {
            /* Until user played the game for the first time (user shouldn't have to wait), 
             * ads are deactivated (lastAdTime variable is -1). When the user plays the game 
             * we set the exact time */
            if(lastAdTime == -1) {
                state = EState.WaitingBetweenAds;
            }
            // If ads were deactived then actived again, user has to wait 1 minute. In other
            // case if ads were showned the last time at the 59th second of the playing and
            // this method is called, 59 sec had passed.
            else if(state == EState.Disabled) {
                state = EState.InitialWaiting;
            }

            ShowBanner();
        }

        /// <summary>
        /// Stop displaying ads. Called from main menu or when ads are disabled when
        /// player wathes ad to health feature.
        /// </summary>
        public void StopDisplayingAds() {
            // Resetting lastAdTime to 0 puts the first-play threshold back into use.
            state = EState.Disabled;
            lastAdTime = 0f;
            HideBanner();
        }


        void Update() {
            if(CConfigDebug.Instance.noShowInterstitialAds) {
                // Don't show intersitial ads in debug/develop version
                return;
            }

            switch(state) {
                case EState.Disabled: 
                break;

                // Decrease time to show
                case EState.InitialWaiting:
                // Check if this is the first time user playes the game to never show ad
                float tresholdTime = lastAdTime >= 0 ? 60f - lastAdTime : 60f;
                // Unscaled time keeps the countdown going while timeScale is 0.
                time += Time.unscaledDeltaTime;
                if(time >= tresholdTime) {
                    time = 0f;
                    state = EState.WaitingBetweenAds;
                    // Reset saved ad time forever
                    if(lastAdTime >= 0) {
                        // Stored as -1 so later sessions skip the first-play wait.
                        lastAdTime = -1f;
                        CPlayerPrefsX.SetFloat("lastAdTime", lastAdTime);
                    }
                }
                // Save played time
                else if(lastAdTime >= 0) {
                    CPlayerPrefsX.SetFloat("lastAdTime", lastAdTime + CInGameController.Instance.gameTime);
                }
                break;

                case EState.WaitingBetweenAds:
                time += Time.unscaledDeltaTime;

                // Check if ad can be shown in-game
                if(time >= CConfigGame.Ads.C_TIME_BETWEEN_ADS) {
                    ShowAd();
                    time = 0f;
                }
                break;
            }
        }

        #region AdForHealth
        public bool adForHealthReady {
            get { return adColony.isV4vcAvailable; }
        }

        /// <summary>
        /// Show AdColony for health provider
        /// </summary>
        public void ShowAdForHealth(Action onSuccessAction) {
            adColony.onCloseAction = onSuccessAction;
            adColony.ShowV4VC();
            StartCoroutine(ShowAdForHealthCoroutine());
        }

        /// <summary>
        /// Pumps the close-wait enumerator one step per frame.
        /// </summary>
        private IEnumerator ShowAdForHealthCoroutine() {
            var enumerator = adColony.WaitFor4VCClose();
            while(enumerator.MoveNext()) {
                yield return null;
            }
        }
        #endregion



        /// <summary>
        /// Show banner ad
        /// </summary>
        public void ShowBanner() {
            if(!CConfigDebug.Instance.noShowBanner) {
                adMob.ShowBanner(AdPosition.Top, adMobBannerSize);
            }
        }

        public void HideBanner() {
            if(adMob == null) {
                return;
            }
            adMob.HideBanner();
        }

        /// <summary>
        /// Show ad after a countdown screen.
        /// </summary>
        public void ShowAd() {
            StartCoroutine(ShowAdCoroutine());
        }

        IEnumerator ShowAdCoroutine() {
            CInGameController gameController = CInGameController.Instance;
            #region Conditions
            // Cancel ad if we are in pause or some menu is overlaying the game
            if(gameController.paused || gameController.inGameManager.IsInNotPausedMenu) {
                yield break;
            }
            #endregion

            // We had to wait before the ad is loaded
            while(!adMob.isLoaded) {
                yield return null;
            }

            var screen = gameController.commercialBreakScreen;
            screen.Show();
            const float ADTIME = 3f;
            float timer = ADTIME;
            // The post-decrement shows 2 and then 1, waiting one second each, before the ad.
            while(timer-- > 1) {
                screen.SetText((int)timer);
                yield return new WaitForSeconds(1);
            }

            adMob.ShowAd();
        }

        private void OnApplicationPause(bool isPaused) {
            supersonic.OnApplicationPause(isPaused);
        }


        /// <summary>
        /// Trigger when ad has started.
        /// </summary>
        public void OnAdShown() {
            StartCoroutine(OnAdShownCoroutine());
        }

        /// <summary>
        /// The break screen stays until AdMob reports the ad closed.
        /// </summary>
        private IEnumerator OnAdShownCoroutine() {
            var enumerator = adMob.WaitForClose();

            // Send google event
            AnalyticsSendAdEvent("AdMob");

            // Wait for ad to finish
            while(enumerator.MoveNext()) {
                yield return null;
            }
            
            CInGameController.Instance.commercialBreakScreen.Hide();
        }

        private void AnalyticsSendAdEvent(string pAddName) {
            CDebug.Log("Show ad: " + pAddName);
            CCraftingDead.Instance.ga.SendLogEvent(new EventHitBuilder()
                .SetEventCategory("AdImpression")
                .SetEventAction(pAddName)
                .SetEventValue(0)
            );
        }



        enum EState { Disabled, InitialWaiting, WaitingBetweenAds }
    }
}
