// Stand-in for Unity's audio: clips with a length and sources that play them in real (unscaled) time.
// Nothing is heard; a source reports playing for as long as its clip lasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; private set; }

        /// <summary>Host-facing: a silent clip with a name and a length in seconds (Unity loads clips from assets).</summary>
        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    /// <summary>
    /// Plays its clip (and one-shots) on its own clock, which runs on unscaled time and stands still while
    /// paused. A disabled or inactive source does not play.
    /// </summary>
    public class AudioSource : Behaviour
    {
        /// <summary>Host-facing: names of the clips played, latest last (at most 50).</summary>
        public static readonly List<string> played = new List<string>();

        float volumeValue = 1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }

        [NonSerialized] bool playing, paused;
        [NonSerialized] float startedAt, pausedClock, clockOffset, oneShotEnd;

        float Clock { get { return paused ? pausedClock : Time.unscaledTime - clockOffset; } }
        float Position { get { return Clock - startedAt; } }
        bool ClipPlaying { get { return playing && clip != null && (loop || Position < clip.length); } }

        public bool isPlaying { get { return isActiveAndEnabled && !paused && (ClipPlaying || Clock < oneShotEnd); } }

        public float time
        {
            get
            {
                if (!ClipPlaying || clip.length <= 0f) return 0f;
                return loop ? Position % clip.length : Position;
            }
            set { startedAt = Clock - value; }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            UnPause();
            playing = clip != null;
            startedAt = Clock;
            if (playing) Record(clip);
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            oneShotEnd = Math.Max(oneShotEnd, Clock + clip.length);
            Record(clip);
        }

        public void Stop()
        {
            UnPause();
            playing = false;
            oneShotEnd = 0f;
        }

        public void Pause()
        {
            if (paused) return;
            pausedClock = Clock;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            clockOffset = Time.unscaledTime - pausedClock;
            paused = false;
        }

        /// <summary>Called by the engine when the source becomes enabled or disabled: playOnAwake starts its clip.</summary>
        internal void LiveChanged(bool enabled)
        {
            if (!enabled) Stop();
            else if (playOnAwake && clip != null) Play();
        }

        static void Record(AudioClip clip)
        {
            if (played.Count == 50) played.RemoveAt(0);
            played.Add(clip.name);
        }
    }
}
