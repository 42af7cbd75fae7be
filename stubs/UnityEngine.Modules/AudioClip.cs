// Stand-in for the Unity engine (UnityEngine.AudioClip): a named sound asset; holds no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip() { }
    }
}
