// Stand-in for the Universal Render Pipeline (UnityEngine.Rendering.Universal.Bloom, ChromaticAberration): volume effects with only their active flag.
namespace UnityEngine.Rendering.Universal
{
    public sealed class Bloom : VolumeComponent { }
    public sealed class ChromaticAberration : VolumeComponent { }
}
