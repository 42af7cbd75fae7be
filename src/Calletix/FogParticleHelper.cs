/*
 * Sets the fog particle duration to the fog time in simulation seconds minus one constant start
 * lifetime. For example, 120 s at speed 1 with a 5 s lifetime gives 115, so particles fade before
 * the fog ends.
 */
using UnityEngine;

namespace Calletix
{
    [RequireComponent(typeof(ParticleSystem))]
    public class FogParticleHelper : MonoBehaviour
    {
        private ParticleSystem _particleSystem;

        public void InitParticle(float duration)
        {
            _particleSystem = GetComponent<ParticleSystem>();

            ParticleSystem.MainModule main = _particleSystem.main;

            var fadeTime = main.startLifetime.constant;
            main.duration = duration * main.simulationSpeed - fadeTime;
        }
    }
}
