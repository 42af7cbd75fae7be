/*
 * Sets the flash particle duration to the fog time in simulation seconds minus 2. For example, 120
 * s at speed 1 gives 118.
 */
using UnityEngine;

namespace Calletix
{
    [RequireComponent(typeof(ParticleSystem))]
    public class FogFlashParticleHelper : MonoBehaviour
    {
        private ParticleSystem _particleSystem;

        public void InitParticle(float duration)
        {
            _particleSystem = GetComponent<ParticleSystem>();

            ParticleSystem.MainModule main = _particleSystem.main;
            main.duration = (duration * main.simulationSpeed) - 2f;
        }
    }
}
