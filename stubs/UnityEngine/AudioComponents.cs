// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip; no sound, only playing state timed by the clip length.
using System;

namespace UnityEngine
{
    /// <summary>A sound asset: name and length in seconds (1 s when unknown).</summary>
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    /// <summary>Plays clips: isPlaying holds for the clip's length in unscaled time; a looping clip plays until stopped.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;

        private float m_Volume = 1f;
        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        [NonSerialized] private bool m_Playing;
        [NonSerialized] private AudioClip m_PlayingClip;
        [NonSerialized] private float m_PlayStart;
        [NonSerialized] private float m_OneShotEnd = float.NegativeInfinity;

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                float now = Time.unscaledTime;
                if (now < m_OneShotEnd) return true;
                if (!m_Playing || m_PlayingClip == null) return false;
                if (loop) return true;
                return now < m_PlayStart + Duration(m_PlayingClip);
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            m_Playing = true;
            m_PlayingClip = clip;
            m_PlayStart = Time.unscaledTime;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (!isActiveAndEnabled || clip == null) return;
            m_OneShotEnd = Math.Max(m_OneShotEnd, Time.unscaledTime + Duration(clip));
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShotEnd = float.NegativeInfinity;
        }

        private float Duration(AudioClip c)
        {
            return pitch == 0f ? float.PositiveInfinity : c.length / Math.Abs(pitch);
        }
    }
}
