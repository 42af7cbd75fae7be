// Stand-in for the Unity engine (UnityEngine.AudioClip): a sound asset with a name and a length; holds no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int m_Samples, m_Channels = 1, m_Frequency = 44100;

        private AudioClip() { }

        /// <summary>Seconds: samples / frequency.</summary>
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
    }
}
