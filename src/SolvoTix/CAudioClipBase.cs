/*
 * Holds a set of audio clips and a mixer group as an asset, and picks clips at random so that,
 * given two or more, the same clip is never returned twice in a row.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace SolvoTix
{
    public abstract class CAudioClipBase : ScriptableObject
    {
        #region Editor Var

        [SerializeField, Tooltip("List audioclipů ze kterých se random vybírá")]
        protected AudioClip[] clips;
        [SerializeField]
        protected AudioMixerGroup group;
        #endregion

        protected virtual void OnEnable()
        {

        }

        public AudioClip GetClip()
        {
            if (clips.Length == 1)
            {
                return clips[0];
            }

            // Integer Range excludes its maximum, and the clip just returned sits in slot 0, so it
            // is skipped: with [A,B,C] this picks B or C, and picking C swaps the array to
            // [C,B,A].
            int rndIndex = UnityEngine.Random.Range(1, clips.Length);
            AudioClip rndClip = clips[rndIndex];
            clips[rndIndex] = clips[0];
            clips[0] = rndClip;
			
            return rndClip;
        }
    }
}
