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
    }
}
