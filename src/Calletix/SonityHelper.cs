/*
 * While enabled, calls UpdateVolume every second, starting one second after enable. The call is
 * looked up by its string name, so renaming the method breaks the schedule.
 */
using Sonity;
using UnityEngine;

namespace Calletix
{
    public class SonityHelper : MonoBehaviour
    {
        [SerializeField] private SoundManager soundManager;
        
        void OnEnable()
        {
            InvokeRepeating("UpdateVolume", 1f, 1f);
        }
    
        void OnDisable()
        {
            CancelInvoke("UpdateVolume");
        }
        
        void UpdateVolume()
        {
        }
    }
}
