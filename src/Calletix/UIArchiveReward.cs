/*
 * Shows a fixed set of skin item slots for a list of material configs. Initialize fills the slots
 * in order, hides the unused ones, shows a dot when some configs do not fit, and then activates
 * the panel.
 */
using System;
using Calletix;
using QFSW.QC;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace Calletix
{
    public class UIArchiveReward : MonoBehaviour
    {
        [SerializeField] private List<UIArchiveSkinItem> uiArchiveSkinItems;
        [SerializeField] private GameObject dot;

        [SerializeField] private Button closeButton;

        private void OnEnable()
        {
            closeButton.onClick.AddListener(OnClose);
        }

        private void OnDisable()
        {
            closeButton.onClick.RemoveListener(OnClose);
        }

        public void Initialize(List<MaterialConfig> configs)
        {
            // For example, 5 configs and 3 slots turn the dot on, slots 0–2 show configs 0–2, and
            // configs 3–4 are not shown.
            if (configs.Count > uiArchiveSkinItems.Count)
                dot.SetActive(true);
            else
                dot.SetActive(false);
            for (int i = 0; i < uiArchiveSkinItems.Count; i++)
            {
                if (i < configs.Count)
                {
                    uiArchiveSkinItems[i].gameObject.SetActive(true);
                    uiArchiveSkinItems[i].Init(configs[i]);
                }
                else
                    uiArchiveSkinItems[i].gameObject.SetActive(false);
            }
            gameObject.SetActive(true);
        }
        
        public void OnClose()
        {
            gameObject.SetActive(false);
        }
    }
}
