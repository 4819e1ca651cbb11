// Stand-in for the Unity engine (UnityEngine.Audio): AudioMixer, exposed parameters kept in a dictionary.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    /// <summary>A mixer asset whose exposed parameters (e.g. volumes in dB) are plain values.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_Values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Values.TryGetValue(name, out value);
        }
    }
}
