/*
 * Runs a looping game clock that maps real seconds onto a 24-hour day with fixed day and night
 * lengths, and drives the day/night look from it. Start derives the durations from the debug
 * config, sets the first time through Init and leaves the component disabled. StartTimer enables
 * it, so Update advances seconds, switches between day and night, blends skybox, fog, ambient
 * light and sun over two-hour windows, and rewrites the clock text. Update does nothing while
 * CInGameController reports a pause, and StopTimer disables the component again.
 */
using System;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead {
    /// <summary>
    /// Zajistuje plynuly cyklus mezi dnem a noci.
    /// </summary>
    public class CDayController : CMonoBehaviour {
        /// <summary>
        /// The controller writes the material's _Blend float, 0 for the day look and 1 for the
        /// night look, so the shader has to expose that property.
        /// </summary>
        [Tooltip("Skybox musi pouzivat shader SkyboxCubeBlended")]
        [SerializeField]
        private Material skybox;
        [Tooltip("Zadava TEXT kde bude informace ohledně dne/noci")]
        [SerializeField]
        private Text uiText;

        [Tooltip("Zadava gameobject Night Begins textu")]
        [SerializeField]
        private CFadeImageComponent nightBeginsFadeComponent;

        [Tooltip("Slnko")]
        [SerializeField]
        public CSun sun;

        public bool isDay { get; private set; }
        public bool isNight => !isDay;
        /// <summary>
        /// totalSeconds is the real length of one whole cycle and seconds is the position within
        /// it; during the night, seconds is wrapped back below totalSeconds.
        /// </summary>
        public float totalSeconds { get; private set; }
        public float seconds { get; private set; }
        public int dayCount { get; private set; }

        //Cas dne
        public TimeSpan timeSpan => TimeSpan.FromSeconds(totalDayHours * secondsPerHour * seconds / totalSeconds);

        //Den nebo Noc
        public string dayStage => isDay ? dayCache : nightCache;

        //procenta z 0 do 1 jak je den/noc
        public float dayStagePercentage {
            // Fraction of the current stage that has passed, 0 at its start and close to 1 at its
            // end.
            get {
                if(isDay) {
                    // With the default 240 s day starting at 120 s, seconds = 240 gives (240 -
                    // 120) / 240 = 0.5.
                    return (seconds - dayStartSeconds) / dayRealSecondsDuration;
                } else {
                    // Night spans the end of the cycle, so the part after the wrap adds a whole
                    // cycle before measuring from night start.
                    if(seconds > nightStartSeconds) {
                        return (seconds - nightStartSeconds) / nightRealSecondsDuration;
                    } else {
                        // Example: the cycle is about 411.4 s, night starts at 360 s and lasts
                        // about 171.4 s; seconds = 60 gives (411.4 + 60 - 360) / 171.4 ≈ 0.65.
                        return (totalSeconds + seconds - nightStartSeconds) / nightRealSecondsDuration;
                    }
                }
            }
        }

        //cachovane texty
        private string dayCache;
        private string nightCache;
        private CInGameController gameController;
        private TimeSpan lastUiTime;

        //nastaveni delky dne a noci
        private float dayStartSeconds;
        /// <summary>
        /// These values are set once in Start; day runs from dayStartSeconds to nightStartSeconds,
        /// and night runs from there past the cycle end.
        /// </summary>
        private float nightStartSeconds;
        private float dayRealSecondsDuration;
        private float nightRealSecondsDuration;

        //Klice prekladu
        private const string dayLabel = "DayController.Day";
        private const string nightLabel = "DayController.Night";

        //Delka dne v hodinach a casove jednotky
        private const int totalDayHours = 24;
        private const int dayHours = 14;
        private const int secondsPerHour = 3600;
        private const int minutesPerHour = 60;
        private const float startDayTimeInHours = 7f;
        private const float startNightTimeInHours = 21f;

        //Realna delka dne v sekundach
        private const float dayRealDurationInSeconds = 240f;
        private const float quickDayDuration = 10f;

        //Barvy mlhy a okolniho svetla
        private const float fogColorOffset = 0.4f;
        private const float fogColorRange = 0.5f;
        private const float ambientColorOffset = 0.8f;
        private const float ambientColorRange = 0.7f;

        // Casova konstanta pro zmenu den/noc
        private const int animationDurationMins = 240;
        private const int dayStartAnimEndMins = 420;
        /// <summary>
        /// Transition windows in minutes of the game day: dawn runs from 300 (5:00) to 420 (7:00)
        /// and dusk from 1140 (19:00) to 1260 (21:00), each half of animationDurationMins long.
        /// </summary>
        private const int dayStartAnimStartMins = dayStartAnimEndMins - (animationDurationMins / 2);
        private const int nightStartAnimEndMins = 1260;
        private const int nightStartAnimStartMins = nightStartAnimEndMins - (animationDurationMins / 2);

        //===PUBLIC METHODS===
        private void Awake() {
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);
            gameController = CSingleton<CInGameController>.Instance;
            // The translated labels are cached so dayStage does no lookup each frame;
            // OnLanguageChange refreshes them.
            dayCache = CSingleton<CTranslation>.Instance.GetText(dayLabel);
            nightCache = CSingleton<CTranslation>.Instance.GetText(nightLabel);
        }

        private void Start() {
            bool isNightDayModeEnabled = CScriptableSingleton<CConfigDebug>.Instance.dayNight.enabled;
            // 14 day hours leave 10 night hours, so night lasts 10/14 of the real day length.
            int nightRatio = (totalDayHours - dayHours);
            int dayRatio = totalDayHours - nightRatio;
            dayRealSecondsDuration = dayRealDurationInSeconds;
            if(isNightDayModeEnabled && CScriptableSingleton<CConfigDebug>.Instance.dayNight.quickDay) {
                dayRealSecondsDuration = quickDayDuration;
            }
            // By default, 240 * 10 / 14 ≈ 171.4 s of night, so a whole cycle is about 411.4 s; the
            // quick-day option gives a 10 s day and about 7.1 s of night.
            nightRealSecondsDuration = (dayRealSecondsDuration * nightRatio) / dayRatio;

            totalSeconds = dayRealSecondsDuration + nightRealSecondsDuration;
            // Dividing the cycle by 24 hours puts day start at 7/24 of it and night start at
            // 21/24: about 120 s and 360 s by default, so the day span equals
            // dayRealSecondsDuration.
            dayStartSeconds = totalSeconds * startDayTimeInHours / totalDayHours;
            nightStartSeconds = totalSeconds * startNightTimeInHours / totalDayHours;
            float startSeconds;
            bool startIsDay;
            int startDayCount;

            if(isNightDayModeEnabled) {
                startDayCount = CScriptableSingleton<CConfigDebug>.Instance.dayNight.dayCount;
                if(CScriptableSingleton<CConfigDebug>.Instance.dayNight.nonstopDay) {
                    // Nonstop day starts midway between dawn and dusk, 240 s or 14:00 by default,
                    // and nonstop night starts at 0, or midnight. StartTimer never enables the
                    // clock in these modes, so the time stays where it was set.
                    startSeconds = (dayStartSeconds + nightStartSeconds) / 2f;
                    startIsDay = true;
                } else if(CScriptableSingleton<CConfigDebug>.Instance.dayNight.nonstopNight) {
                    startSeconds = 0f;
                    startIsDay = false;
                } else {

                    startSeconds = dayStartSeconds;
                    startIsDay = true;
                }
            } else {
                startSeconds = dayStartSeconds;
                startIsDay = true;
                startDayCount = 1;
            }
            Init(startSeconds, startIsDay, startDayCount);

            // The component stays disabled so Update doesn't advance the clock during world
            // loading; StartTimer turns it on.
            enabled = false;
        }

        public void Init(float pSeconds, bool pIsDay, int pDayCount) {
            seconds = pSeconds;
            isDay = pIsDay;
            dayCount = pDayCount;
            // Init only snaps the environment to the full day look (0) or the full night look (1);
            // partial blends are left to DayNightTransition once the timer runs.
            if(isDay) {
                SetEnvironmentValues(0f);
            } else {
                SetEnvironmentValues(1f);
            }
        }

        public void StartTimer() {
            if(CScriptableSingleton<CConfigDebug>.Instance.dayNight.enabled) {
                // In a nonstop mode the timer and the sun stay off, which freezes the clock.
                if(CScriptableSingleton<CConfigDebug>.Instance.dayNight.nonstopDay || CScriptableSingleton<CConfigDebug>.Instance.dayNight.nonstopNight) {
                    return;
                }

            }
            // Enabling the component lets Unity call Update, and that is what advances the clock.
            enabled = true;
            sun.gameObject.SetActive(true);
        }

        public void StopTimer() {
            enabled = false;
            sun.gameObject.SetActive(false);
        }

        private void OnDestroy() {
            // The skybox material is changed directly, so its blend is put back to the day value
            // when this object is destroyed.
            skybox.SetFloat("_Blend", 0f);
        }

        private void Update() {
            // Pausing stops the time, the transitions and the clock text together.
            if(CSingleton<CInGameController>.Instance.paused) return;
            TimeLoop();
            DayNightTransition();
            UpdateUI();
        }

        private void TimeLoop() {
            // Time.deltaTime is scaled time, so the clock also follows Time.timeScale.
            seconds += Time.deltaTime;
            if(isDay) {
                // Day ends once seconds passes nightStartSeconds; isDay changes first, so
                // OnNightStart fires once per switch.
                if(seconds > nightStartSeconds) {
                    isDay = false;
                    OnNightStart();
                }
            } else {
                // Subtracting, instead of resetting to zero, keeps the frame's overshoot.
                if(seconds > totalSeconds) {
                    seconds -= totalSeconds;
                }
                // The upper bound matters right after a switch to night, when seconds is still
                // above nightStartSeconds; without it, day would start again at once.
                if(seconds > dayStartSeconds && seconds < nightStartSeconds) {
                    isDay = true;
                    dayCount++;
                    OnDayStart();
                }
            }
        }

        //Chovani za dne/noci
        private void DayNightTransition() {
            if(CScriptableSingleton<CConfigDebug>.Instance.dayNight.enabled) {
                if(CScriptableSingleton<CConfigDebug>.Instance.dayNight.nonstopDay || CScriptableSingleton<CConfigDebug>.Instance.dayNight.nonstopNight) {
                    return;
                }
            }

            // At the default cycle, one game minute is about 0.29 real seconds (411.4 / 1440).
            TimeSpan time = timeSpan;
            // -- Transition to day
            int minutes = time.Hours * minutesPerHour + time.Minutes;
            if(minutes >= dayStartAnimStartMins && minutes <= dayStartAnimEndMins) {
                // Dawn: minute 300 gives (420 - 300) / 120 = 1 (night look), minute 360 gives 0.5,
                // and minute 420 gives 0 (day look).
                float delta = (dayStartAnimEndMins - minutes) / (animationDurationMins / 2f);
                SetEnvironmentValues(delta);
            }
            // -- Transition to night
            else if(minutes >= nightStartAnimStartMins && minutes <= nightStartAnimEndMins) {
                // Dusk runs the other way: minute 1140 gives 0 and minute 1260 gives 1. Outside
                // both windows nothing is written, so the last value holds.
                float delta = 1 - (nightStartAnimEndMins - minutes) / (animationDurationMins / 2f);
                SetEnvironmentValues(delta);
            }
        }

        /// <summary>
        /// delta is 0 for full day and 1 for full night; the skybox, fog, ambient light and sun are
        /// all driven from this one value.
        /// </summary>
        private void SetEnvironmentValues(float delta) {
            skybox.SetFloat("_Blend", delta);
            SetFogColor(delta);
            SetAmbientColor(delta);
            sun.SetIntensity(delta);
        }

        private void SetFogColor(float delta) {
            // The fog grey is 0.4 at delta 0 and falls by 0.5 per unit of delta.
            delta = fogColorOffset - delta * fogColorRange;
            RenderSettings.fogColor = new Color(delta, delta, delta);

        }
        private void SetAmbientColor(float delta) {
            // The ambient grey goes from 0.8 at delta 0 to 0.1 at delta 1.
            delta = ambientColorOffset - delta * ambientColorRange;
            RenderSettings.ambientSkyColor = new Color(delta, delta, delta);
        }

        private void UpdateUI() {
            TimeSpan time = timeSpan;
            // Only the minute component is compared, so the text is rebuilt about once per game
            // minute rather than every frame; lastUiTime starts at zero.
            if(time.Minutes != lastUiTime.Minutes) {
                uiText.text = CStringBuilder.Instance.ToString(CString.NUMBER[time.Hours], ":", CString.NUMBER[time.Minutes], " ", dayStage, " ", dayCount.ToString());
                lastUiTime = time;
            }
        }

        /// <summary>
        /// TimeLoop raises dayCount before calling this, so the NPC manager and the analytics event
        /// see the new day number.
        /// </summary>
        private void OnDayStart() {
            CDebug.Log("Day started");
            gameController.npcManager.OnDayStart();

            // Sends an analytics event whose label is the day number.
            var tracker = CSingleton<CCraftingDead>.Instance.ga;
            EventHitBuilder eBuilder = new EventHitBuilder();
            tracker.SendLogEvent(eBuilder
                                .SetEventCategory("DayController")
                                .SetEventAction("NewDay")
                                .SetEventLabel(dayCount.ToString())
                                .SetEventValue(0));
        }

        private void OnNightStart() {
            CDebug.Log("Night started");
            gameController.npcManager.OnNightStart();
            // The banner shows for 3 seconds of scaled time; the coroutine ends if this object is
            // deactivated or destroyed.
            StartCoroutine(NightBeginsTextCoroutine(3f));
        }

        //Doba zobrazeni noci
        private System.Collections.IEnumerator NightBeginsTextCoroutine(float pDuration) {
            nightBeginsFadeComponent.ShowFade();
            yield return new WaitForSeconds(pDuration);
            nightBeginsFadeComponent.HideFade();
        }

        /// <summary>
        /// Refreshes the cached labels; the clock text picks them up the next time its minute
        /// changes.
        /// </summary>
        public void OnLanguageChange() {
            dayCache = CSingleton<CTranslation>.Instance.GetText(dayLabel);
            nightCache = CSingleton<CTranslation>.Instance.GetText(nightLabel);
        }
    }
}
