/*
 * Stops the main playlist while this object is enabled, and calls SoundManager.OnGameStart on
 * disable if it exists.
 */
using UnityEngine;

namespace Calletix
{
    public class QTEMusicHelper : MonoBehaviour
    {
        private void OnEnable()
        {
            PlaylistManager.Main.Stop();
        }

        private void OnDisable()
        {
            if (SoundManager.Instance != null)
                SoundManager.Instance.OnGameStart();
        }
    }
}
