/*
 * Every repeatTime seconds, after a first delay of startTime, finds which global insect sound
 * types exist in the scene and enables the matching InsectSound objects. All of them are silenced
 * while the landscape, mate box or title UI is open. Update records that UI state every frame, and
 * CheckSound reads it on each check.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Calletix
{
    public class InsectSoundManager : MonoBehaviour
    {
        [SerializeField] private List<InsectSound> insectSounds;

        [SerializeField] private float startTime = 1f;
        [SerializeField] private float repeatTime = 1f;

        /// <summary>
        /// Indexed in parallel with insectSounds; its count sets how many sounds are updated, and
        /// every InsectSoundConfig index must fall inside it.
        /// </summary>
        [SerializeField] private List<bool> hasSound;

        [SerializeField] private bool isUpperUIOn;

        public static InsectSoundManager Instance;

        /// <summary>
        /// The first instance becomes Instance; any later duplicate destroys its whole GameObject.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                return;
            }

            if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            InvokeRepeating(nameof(CheckSound), startTime, repeatTime);
        }

        private void Update()
        {
            if (UIManager.instance.UILandscape.gameObject.activeSelf ||
                UIManager.instance.UIMateBox.gameObject.activeSelf ||
                UIManager.instance.UITitle.gameObject.activeSelf)
            {
                isUpperUIOn = true;
            }
            else
            {
                isUpperUIOn = false;
            }
        }

        private void CheckSound()
        {
            // Flags are cleared first, so a type whose objects have all gone is switched off on
            // this check.
            for (int i = 0; i < hasSound.Count; i++)
            {
                hasSound[i] = false;
            }

            if (isUpperUIOn == false)
            {
                InsectSoundConfig[] soundConfigs = FindObjectsOfType<InsectSoundConfig>();

                foreach (var soundConfig in soundConfigs)
                {
                    hasSound[soundConfig.GetSoundIndex()] = true;
                }
            }

            for (int i = 0; i < hasSound.Count; i++)
            {
                insectSounds[i].SetGlobalEnabled(hasSound[i]);
            }
        }
    }
}
