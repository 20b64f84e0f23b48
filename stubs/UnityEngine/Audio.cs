// Stands in for Unity's audio (AudioSource, AudioClip, AudioListener, AudioMixerGroup): silent, but playing state follows game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Loading = 1,
        Loaded = 2
    }

    public sealed class AudioClip : Object
    {
        float clipLength;

        AudioClip()
        {
        }

        public float length { get { return clipLength; } }
        /// <summary>
        /// Always Loaded here, and LoadAudioData always returns true; in Unity both follow the
        /// clip's real loading.
        /// </summary>
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }

        public bool LoadAudioData() { return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.clipLength = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public sealed class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playingSources = new List<AudioSource>();
        static bool hooked;

        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float spatialBlend;
        public bool ignoreListenerPause;
        public bool bypassEffects;
        public bool bypassListenerEffects;
        public bool bypassReverbZones;

        [NonSerialized] bool playing;
        [NonSerialized] float played;   // seconds of the clip played so far

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            // Returns silently here; Unity also refuses to play a disabled source but logs a
            // warning.
            if (clip == null || !isActiveAndEnabled)
                return;
            playing = true;
            played = 0f;
            if (!playingSources.Contains(this))
                playingSources.Add(this);
            if (!hooked)
            {
                hooked = true;
                Engine.Frame += OnFrame;
            }
        }

        public void Stop()
        {
            playing = false;
            played = 0f;
        }

        /// <summary>
        /// Does nothing here; Unity plays the clip through a temporary object at the given
        /// position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }

        // A source stops when its clip has played through, or when it is disabled or deactivated.
        static void OnFrame()
        {
            for (int i = playingSources.Count - 1; i >= 0; i--)
            {
                AudioSource source = playingSources[i];
                if (source == null || !source.isActiveAndEnabled || !source.playing || source.clip == null)
                {
                    if ((object)source != null)
                        source.Stop();
                    playingSources.RemoveAt(i);
                    continue;
                }
                if (AudioListener.pause && !source.ignoreListenerPause)
                    continue;
                source.played += Time.deltaTime * Math.Abs(source.pitch);
                if (!source.loop && source.played >= source.clip.length)
                {
                    source.Stop();
                    playingSources.RemoveAt(i);
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
