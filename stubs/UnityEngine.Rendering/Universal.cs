// Stand-in for the Universal Render Pipeline (UnityEngine.Rendering.Universal.Bloom, ChromaticAberration): volume effects with only their active flag.
namespace UnityEngine.Rendering.Universal
{
    public sealed class Bloom : VolumeComponent { public Bloom() { displayName = "Bloom"; } }
    public sealed class ChromaticAberration : VolumeComponent { public ChromaticAberration() { displayName = "Chromatic Aberration"; } }
}
