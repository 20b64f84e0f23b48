/*
 * Configures a Unity AudioSource from serialized per-event settings and starts it, while concrete
 * subclasses supply the category and id. Play does nothing unless the event has at least one clip,
 * and it draws volume and pitch anew from their ranges on every call. PreloadData can be called
 * beforehand so that clip data is already loaded.
 */
using System;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Zakladni tridy pro ovladani zvuku 
    /// </summary>
    /// <typeparam name="TEnumCat"></typeparam>
    public abstract class CAudioEventBase<TEnumCat> : CAudioClipBase where TEnumCat : struct
    {
        /// <summary>
        /// Range from which each Play call draws the source volume uniformly, so repeated plays can
        /// differ in loudness.
        /// </summary>
        [SerializeField] private RangedFloat volume;
        [MinMaxRange(0, 2)]
        [SerializeField] private RangedFloat pitch;
        /// <summary>
        /// Copied to AudioSource.ignoreListenerPause, so the sound can keep playing while the
        /// listener is paused.
        /// </summary>
        [SerializeField] private bool ignorePause = false;
        [SerializeField] private bool useReverb = true;
        public abstract TEnumCat GetCategory();
        public abstract Enum GetId();

        protected CAudioEventBase() { }

        protected override void OnEnable()
        {
        }
        /// <summary>
        /// Prehra audio klip
        /// </summary>
        /// <param name="pSource">Prehravajici zdroj</param>
        /// <param name="pPlay2D">2D nebo 3D zvuk</param>
        /// <param name="pLoop">Ma se zvuk opakovat</param>
        public void Play(AudioSource pSource, bool pPlay2D, bool pLoop)
        {
            // With no clips, the source is left unchanged and nothing plays.
            if (clips.Length == 0)
            {
                return;
            }

            pSource.outputAudioMixerGroup = group;
            // A value of 0 makes the source fully 2D and 1 makes it fully 3D.
            pSource.spatialBlend = pPlay2D ? 0f : 1f;
            pSource.loop = pLoop;
            pSource.clip = GetClip();
            pSource.volume = UnityEngine.Random.Range(volume.minValue, volume.maxValue);
            pSource.pitch = UnityEngine.Random.Range(pitch.minValue, pitch.maxValue);
            // The value is inverted because the field says whether to use reverb, while the
            // AudioSource property says whether to skip reverb zones.
            pSource.bypassReverbZones = !useReverb;
            pSource.ignoreListenerPause = ignorePause;
            pSource.Play();
        }

        /// <summary>
        /// Nacte data klipu pokud nejsou nactena
        /// </summary>
        public void PreloadData()
        {
            for (int i = 0; i < clips.Length; i++)
            {
                AudioClip clip = clips[i];
                // LoadAudioData is called for every clip whose state is not Loaded, including one
                // that is already Loading.
                if (clip.loadState != AudioDataLoadState.Loaded || clip.loadState == AudioDataLoadState.Loading)
                {
                    clip.LoadAudioData();
                }
            }
        }

    }
}
