using UnityEngine;

namespace Calletix
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance;

        /// <summary>
        /// Keeps the first instance; any later copy destroys its whole GameObject.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        public void OnGameStart()
        {
            // Starts the playlist from RM.instance with a 0 argument.
            PlaylistManager.Main.Play(RM.instance.playlist, 0f);
        }

        /// <summary>
        /// Inside Calletix this class hides Sonity's SoundManager, so the Sonity events the code
        /// plays land here and are handed on to Sonity.
        /// </summary>
        public void Play(Sonity.SoundEvent soundEvent, Transform owner)
        {
            Sonity.SoundManager.Instance.Play(soundEvent, owner);
        }
    }
}
