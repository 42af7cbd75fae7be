/*
 * Caches the Bloom and ChromaticAberration overrides from the Volume on the same object in Awake
 * and lets other code switch them on and off. An override missing from the profile stays null, and
 * each switch for it then only logs a warning.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace Calletix
{
    [RequireComponent(typeof(Volume))]
    public class PostProcessingHelper : MonoBehaviour
    {
        public Volume volume;
        public Bloom bloom;
        public ChromaticAberration ca;

        private void Awake()
        {
            volume = GetComponent<Volume>();

            if (volume == null)
            {
                Debug.LogWarning("Volume is not found in the PostProcessingHelper");
                return;
            }

            // TryGet leaves the field null when the profile has no such override.
            volume.profile.TryGet(out bloom);
            volume.profile.TryGet(out ca);
        }

        public void ToggleBloom()
        {
            if (bloom != null)
            {
                // Flips the current state, so two calls in a row return it to where it started.
                bloom.active = !bloom.active;
            }
            else
            {
                Debug.LogWarning("Bloom is not found in the volume profile");
            }
        }

        public void StartChromaticAberration()
        {
            if (ca != null)
            {
                ca.active = true;
            }
            else
            {
                Debug.LogWarning("Chromatic Aberration is not found in the volume profile");
            }
        }

        public void CloseChromaticAberration()
        {
            if (ca != null)
            {
                ca.active = false;
            }
            else
            {
                Debug.LogWarning("Chromatic Aberration is not found in the volume profile");
            }
        }
    }
}
