/*
 * Switches the four QTE panels: Start hides them all, ShowQTE activates one by type, and
 * IsAnyQteActive reports whether any is still showing. Each panel deactivates itself when its
 * event ends, so the active flags are the only state shared with them.
 */
using System;
using UnityEngine;

namespace Calletix
{
    public class UIQuickTimeEvent : MonoBehaviour
    {
        [SerializeField] private UINormalQTEPanel normalQTEPanel;
        [SerializeField] private UIMoveQTEPanel moveQTEPanel;
        [SerializeField] private UIChainQTEPanel chainQTEPanel;
        [SerializeField] private UIStormQTEPanel stormQTEPanel;

        private void Start()
        {
            normalQTEPanel.gameObject.SetActive(false);
            moveQTEPanel.gameObject.SetActive(false);
            chainQTEPanel.gameObject.SetActive(false);
            stormQTEPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only the requested panel is activated and others are left as they are, so two panels can
        /// show at once. A QTEType value outside the four cases throws ArgumentOutOfRangeException.
        /// </summary>
        public void ShowQTE(QTEType qteType)
        {
            switch (qteType)
            {
                case QTEType.Normal:
                    normalQTEPanel.gameObject.SetActive(true);
                    break;
                case QTEType.Move:
                    moveQTEPanel.gameObject.SetActive(true);
                    break;
                case QTEType.Chain:
                    chainQTEPanel.gameObject.SetActive(true);
                    break;
                case QTEType.Storm:
                    stormQTEPanel.gameObject.SetActive(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(qteType), qteType, null);
            }
        }

        /// <summary>
        /// Uses each panel's own activeSelf flag, so a panel counts as active even if a parent of
        /// it is inactive.
        /// </summary>
        public bool IsAnyQteActive()
        {
            if (normalQTEPanel.gameObject.activeSelf)
            {
                return true;
            }
            
            if (moveQTEPanel.gameObject.activeSelf)
            {
                return true;
            }
            
            if (chainQTEPanel.gameObject.activeSelf)
            {
                return true;
            }
            
            if (stormQTEPanel.gameObject.activeSelf)
            {
                return true;
            }
            
            return false;
        }
    }
}
