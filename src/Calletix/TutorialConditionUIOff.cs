/*
 * Passes when every panel whose flag is ticked is closed and the HUD reports that all show
 * animations are closed. Panels whose flags are not ticked are never queried. With no flag set,
 * the HUD check alone decides.
 */
using UnityEngine;

namespace Calletix
{
    public class TutorialConditionUIOff : TutorialCondition
    {
        [SerializeField]
        private bool upperUI;

        [SerializeField]
        private bool titleUI;

        [SerializeField]
        private bool shopUI;

        [SerializeField]
        private bool storehouseUI;

        [SerializeField]
        private bool mateBoxUI;

        [SerializeField]
        private bool landscapeUI;

        [SerializeField]
        private bool archiveUI;

        [SerializeField]
        private bool weatherUI;

        public override bool CheckCondition()
        {
            // Starts true and is ANDed once per ticked flag. Because && short-circuits, once one
            // ticked panel is found open, the later UIManager queries are skipped.
            var allUIStatus = true;
            if (upperUI)
            {
                allUIStatus = allUIStatus && !UIManager.instance.IsUpperUIActive();
            }
            if (titleUI)
            {
                allUIStatus = allUIStatus && !UIManager.instance.IsTitleActive();
            }
            if (shopUI)
            {
                allUIStatus = allUIStatus && !UIManager.instance.IsShopActive();
            }
            if (storehouseUI)
            {
                allUIStatus = allUIStatus && !UIManager.instance.IsStorehouseActive();
            }
            if (mateBoxUI)
            {
                allUIStatus = allUIStatus && !UIManager.instance.IsMateBoxActive();
            }
            if (landscapeUI)
            {
                allUIStatus = allUIStatus && !UIManager.instance.IsLandscapeActive();
            }
            if (archiveUI)
            {
                allUIStatus = allUIStatus && !UIManager.instance.IsArchiveActive();
            }
            if (weatherUI)
            {
                allUIStatus = allUIStatus && !UIManager.instance.IsWeatherActive();
            }

            // The HUD check applies even when no flag is set. For example, with only shopUI ticked
            // and the shop closed, the condition still fails while a HUD show animation is still
            // open.
            return allUIStatus && UIManager.instance.UIHud.AreAllShowAnimationsClosed();
        }
    }
}
