// Stand-in for the Unity engine (UnityEngine.Audio.AudioMixer): stores exposed float parameters; mixes nothing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { if (name == null) return false; m_Floats[name] = value; return true; }
        /// <summary>False (value 0) for a parameter never set.</summary>
        public bool GetFloat(string name, out float value) { value = 0f; return name != null && m_Floats.TryGetValue(name, out value); }
    }
}
