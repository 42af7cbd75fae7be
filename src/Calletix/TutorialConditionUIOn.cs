/*
 * Passes when every panel whose flag is ticked is open. Unlike the closed-panel check, there is no
 * HUD animation test. Panels whose flags are not ticked are ignored, so with no flag set the
 * condition always passes.
 */
using UnityEngine;

namespace Calletix
{
    public class TutorialConditionUIOn : TutorialCondition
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
            // Starts true and is ANDed once per ticked flag. For example, with shopUI and
            // mateBoxUI ticked, an open shop and a closed mate box give false. Once the result is
            // false, the remaining queries are skipped by short-circuiting.
            var allUIStatus = true;
            if (upperUI)
            {
                allUIStatus = allUIStatus && UIManager.instance.IsUpperUIActive();
            }
            if (titleUI)
            {
                allUIStatus = allUIStatus && UIManager.instance.IsTitleActive();
            }
            if (shopUI)
            {
                allUIStatus = allUIStatus && UIManager.instance.IsShopActive();
            }
            if (storehouseUI)
            {
                allUIStatus = allUIStatus && UIManager.instance.IsStorehouseActive();
            }
            if (mateBoxUI)
            {
                allUIStatus = allUIStatus && UIManager.instance.IsMateBoxActive();
            }
            if (landscapeUI)
            {
                allUIStatus = allUIStatus && UIManager.instance.IsLandscapeActive();
            }
            if (archiveUI)
            {
                allUIStatus = allUIStatus && UIManager.instance.IsArchiveActive();
            }
            if (weatherUI)
            {
                allUIStatus = allUIStatus && UIManager.instance.IsWeatherActive();
            }

            return allUIStatus;
        }
    }
}
