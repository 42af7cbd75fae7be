/*
 * Hides the listed particle systems by deactivating their GameObjects while UIManager reports the
 * landscape display active, and reactivates them otherwise. The check runs every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    public class LandscapeParticleHelper: MonoBehaviour
    {
        [SerializeField]
        private List<ParticleSystem> particleSystems;

        private void Awake()
        {
            // An empty inspector list falls back to every active ParticleSystem under this object,
            // leaving out one on this object itself, whose hiding would stop this Update.
            if (particleSystems == null || particleSystems.Count == 0)
            {
                particleSystems = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>());
                // When no ParticleSystem is on this object, GetComponent returns null and nothing
                // is removed.
                particleSystems.Remove(GetComponent<ParticleSystem>());
            }
            
            if (particleSystems == null || particleSystems.Count == 0)
            {
                Debug.LogError("No ParticleSystem found on " + gameObject.name);
            }
        }

        private void Update()
        {
            // 如果当前景观抬头显示激活，则隐藏粒子系统
            if (UIManager.instance.IsLandscapeActive())
            {
                foreach (var particleSystem in particleSystems)
                {
                    // Null entries, such as empty inspector slots or destroyed systems, are
                    // skipped.
                    if (particleSystem != null)
                    {
                        // Deactivates the whole GameObject, including any other components and
                        // children on it. This is reapplied every frame even when nothing changed.
                        particleSystem.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                foreach (var particleSystem in particleSystems)
                {
                    if (particleSystem != null)
                    {
                        particleSystem.gameObject.SetActive(true);
                    }
                }
            }
        }
    }
}
