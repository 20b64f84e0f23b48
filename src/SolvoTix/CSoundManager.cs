/*
 * Registers sound events by category and int id and plays them on a caller-supplied AudioSource,
 * and plays looping music on one dedicated source. RegisterClip keeps the first event per category
 * and id and preloads it; PlaySound and PlaySoundAtPoint look it up again by the same pair. Music
 * runs in a coroutine on the persistent holder that restarts the track each time its length
 * elapses. Init must run before any other call, since it creates the clip dictionary and the music
 * source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SolvoTix
{
    [Serializable]
    public class CSoundManager<TEnumCat, TEnumMusic> where TEnumCat : struct where TEnumMusic : struct
    {
        /// <summary>
        /// Groups the music source, its running loop coroutine, the holder that runs that coroutine
        /// and the music lookup.
        /// </summary>
        class CMusicInfo : System.Object
        {
            public AudioSource musicSource;
            /// <summary>
            /// Stored so PlayMusic can stop the current loop before starting another.
            /// </summary>
            public IEnumerator musicHandler;
            public MonoBehaviour persistentHolder;
            public Dictionary<TEnumMusic, CAudioMusicEventBase<TEnumMusic>> db = new Dictionary<TEnumMusic, CAudioMusicEventBase<TEnumMusic>>(new EnumEqualityComparer<TEnumMusic>());
        }

        #region Editor Var

        [SerializeField]
        CAudioMusicEventBase<TEnumMusic>[] musicClips;
        #endregion

        Dictionary<TEnumCat, Dictionary<int, CAudioEventBase<TEnumCat>>> clipsDb;
        CMusicInfo music = new CMusicInfo();

        public void Init(MonoBehaviour pPersistentHolder)
        {
            clipsDb = new Dictionary<TEnumCat, Dictionary<int, CAudioEventBase<TEnumCat>>>(new EnumEqualityComparer<TEnumCat>());

            InitMusicSource(pPersistentHolder);
            for (int i = 0; i < musicClips.Length; i++)
                music.db[musicClips[i].GetMusicId()] = musicClips[i];
        }

        public void RegisterClip(CAudioEventBase<TEnumCat> pClip)
        {
            // The enum id becomes the same int key that CAudioHandle passes to PlaySound.
            int clipId = Convert.ToInt32(pClip.GetId());

            // zda existuje kategorie

            Dictionary<int, CAudioEventBase<TEnumCat>> catIdDb;
            if (clipsDb.TryGetValue(pClip.GetCategory(), out catIdDb))
            {
                // pokud kategorie existuje, overi zda existuje id                
                if (catIdDb.ContainsKey(clipId))
                    return;

                catIdDb.Add(clipId, pClip);
            }
            else
            {
                catIdDb = new Dictionary<int, CAudioEventBase<TEnumCat>> { { clipId, pClip } };
                clipsDb.Add(pClip.GetCategory(), catIdDb);
            }

            // Only newly stored events reach this point; a duplicate id returns earlier without
            // preloading.
            pClip.PreloadData();
        }

        public void PlayMusic(TEnumMusic pMusicId)
        {
            // Stops the previous track's loop so two loops never restart music on the same source.
            if (music.musicHandler != null)
                music.persistentHolder.StopCoroutine(music.musicHandler);

            music.musicHandler = DoPlayMusic(pMusicId);
            music.persistentHolder.StartCoroutine(music.musicHandler);
        }

        public void PlaySound(AudioSource pSource, TEnumCat pCategory, int pId, bool pIs2D, bool pLoop)
        {
            GetClip(pCategory, pId).Play(pSource, pIs2D, pLoop);
        }

        public void PlaySoundAtPoint(TEnumCat pCategory, int pId, Vector3 pPos)
        {
            // Plays a single clip chosen by the event at a world position, without a pooled
            // source.
            AudioSource.PlayClipAtPoint(GetClip(pCategory, pId).GetClip(), pPos);
        }

        public void PauseAllSounds()
        {
            // Pauses every source except the music source, which sets ignoreListenerPause.
            AudioListener.pause = true;
        }

        public void ResumeAllSounds()
        {
            AudioListener.pause = false;
        }

        IEnumerator DoPlayMusic(TEnumMusic pMusicId)
        {
            CAudioMusicEventBase<TEnumMusic> clip;
            if (music.db.TryGetValue(pMusicId, out clip))
            {
                music.musicSource.clip = clip.GetClip();
                music.musicSource.Play();
                // Unscaled time keeps the loop timing when timeScale is 0 or slowed; a 90 s clip
                // started at unscaled 10 s restarts at 100 s.
                float loopTime = Time.unscaledTime + music.musicSource.clip.length;
                while (Time.unscaledTime < loopTime)
                {
                    yield return null;
                }

                // The new coroutine is stored in musicHandler so a later PlayMusic stops the loop
                // that is actually running.
                music.persistentHolder.StartCoroutine(music.musicHandler = DoPlayMusic(pMusicId));
            }
            else
            {
                Debug.LogError("error");
            }
        }


        void InitMusicSource(MonoBehaviour pHolder)
        {
            music.persistentHolder = pHolder;

            music.musicSource = pHolder.gameObject.AddComponent<AudioSource>();
            // A spatialBlend of 0 makes music fully 2D, and the bypass flags keep effects and
            // reverb zones off it.
            music.musicSource.spatialBlend = 0.0f;
            music.musicSource.ignoreListenerPause = true;
            music.musicSource.bypassReverbZones = true;
            music.musicSource.bypassEffects = true;
            music.musicSource.bypassListenerEffects = true;
        }

        /// <summary>
        /// Two-level lookup that logs which level missed, category or id, and returns null in
        /// either case.
        /// </summary>
        CAudioEventBase<TEnumCat> GetClip(TEnumCat pCategory, int pId)
        {
            Dictionary<int, CAudioEventBase<TEnumCat>> catIdDb;
            if (clipsDb.TryGetValue(pCategory, out catIdDb))
            {
                CAudioEventBase<TEnumCat> clip;
                if (catIdDb.TryGetValue(pId, out clip))
                {
                    return clip;
                }
                else
                {
                    Debug.LogError(string.Format("Požadované id clipu {0} nebylo nalezeno", pId));
                }
            }
            else
            {
                Debug.LogError(string.Format("Požadovaná kategorie {0} nebyla nalezena", pCategory));
            }

            return null;
         }
    }
}
