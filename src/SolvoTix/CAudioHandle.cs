/*
 * Keeps a pool of AudioSource components added to one GameObject, grouped by category and integer
 * id, and reuses an idle source before adding another. PlaySound reduces the typed id to an int,
 * finds or creates the nested list, and passes the chosen source to the manager returned by the
 * subclass's GetManager, which does the actual playback. No source is ever removed, so each list
 * grows to the largest number of overlapping plays seen for that id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix
{
    public abstract class CAudioHandle<TEnumCat, TEnumMusic> where TEnumCat : struct where TEnumMusic : struct
    {
        GameObject soundSource;
        /// <summary>
        /// Category, then int id, then every AudioSource created for that pair; a source stays
        /// bound to its pair and is reused once it stops playing.
        /// </summary>
        Dictionary<TEnumCat, Dictionary<int, List<AudioSource>>> sources;
        
        /// <summary>
        /// RefGetter for CSoundManager, pokud AudioHandla je externí třídou pak je tato pouze abstraktní metoda
        /// nutná pro vrácení instance SoundManageru, která je uložena v implementaci této třídy!
        /// </summary>
        /// <returns></returns>
        protected abstract CSoundManager<TEnumCat, TEnumMusic> GetManager();

        protected CAudioHandle(GameObject pObject)
        {
            soundSource = pObject;
            sources = new Dictionary<TEnumCat, Dictionary<int, List<AudioSource>>>(new EnumEqualityComparer<TEnumCat>());
        }

        public AudioSource PlaySound<T>(TEnumCat pCategoryId, T pId, bool pLoop = false, bool pIs2D = false)
        {
            Dictionary<int, List<AudioSource>> catCollection;
            // This int is both the inner dictionary key and the id the manager uses to look up the
            // registered sound event.
            int id = CastTo<int>.From(pId);

            if (sources.TryGetValue(pCategoryId, out catCollection))
            {
                List<AudioSource> idCollection;
                if (catCollection.TryGetValue(id, out idCollection))
                {
                    // ze seznamu AusioSources najde prvni, ktery neprehrava zvuk
                    for (int i = 0; i < idCollection.Count; i++)
                    {
                        if (!idCollection[i].isPlaying)
                        {
                            PlaySound(idCollection[i], pCategoryId, id, pIs2D, pLoop);
                            return idCollection[i];
                        }
                    }

                    // pokud zadny AudioSource neexistuje, vytvori novy
                    AudioSource audioSrc = GetNewSource();
                    // Every existing source for this id is still playing, so the list grows; three
                    // overlapping plays of one sound leave three sources here.
                    idCollection.Add(audioSrc);
                    PlaySound(audioSrc, pCategoryId, id, pIs2D, pLoop);
                    return audioSrc;
                }
                else
                {
                    AudioSource audioSrc = GetNewSource();
                    PlaySound(audioSrc, pCategoryId, id, pIs2D, pLoop);
                    // First play of this id in a known category: the new list starts with the
                    // source just used.
                    idCollection = new List<AudioSource> { audioSrc };
                    catCollection.Add(id, idCollection);
                    return audioSrc;
                }
            }
            else
            {
                AudioSource audioSrc = GetNewSource();                
                // First play in this category: both dictionary levels are created in one step
                // around the new source.
                catCollection = new Dictionary<int, List<AudioSource>> { { id, new List<AudioSource> { audioSrc } } };
                sources.Add(pCategoryId, catCollection);
                PlaySound(audioSrc, pCategoryId, id, pIs2D, pLoop);
                return audioSrc;
            }
        }

        private AudioSource GetNewSource()
        {
            // New sources are components on the shared GameObject, so every sound from this handle
            // plays from its position.
            return soundSource.AddComponent<AudioSource>();
        }

        void PlaySound(AudioSource pSource, TEnumCat pCategoryId, int pId, bool pIs2D, bool pLoop)
        {
            // The manager applies the registered event for the category and id to the given
            // source.
            GetManager().PlaySound(pSource, pCategoryId, pId, pIs2D, pLoop);            
        }
    }
}
