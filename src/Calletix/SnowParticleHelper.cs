/*
 * Sets the particle system's duration from a target time in seconds.
 */
using UnityEngine;

namespace Calletix
{
    [RequireComponent(typeof(ParticleSystem))]
    public class SnowParticleHelper : MonoBehaviour
    {
        private ParticleSystem _particleSystem;
        
        public void InitParticle(float duration)
        {
            _particleSystem = GetComponent<ParticleSystem>();

            var main = _particleSystem.main;
            // Example: duration 10, simulationSpeed 1 and max start lifetime 3 give 7, so the last
            // particles emitted expire around the 10-second mark.
            main.duration = duration * main.simulationSpeed - main.startLifetime.constantMax;
        }
    }
}
