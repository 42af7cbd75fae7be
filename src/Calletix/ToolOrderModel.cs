/*
 * Describes one tool entry: its slot in DataManager.instance.toolLevels, its unlock conditions and
 * its display order. Each child transform is one level of the tool, so the current level picks a
 * child. IsToolUnlocked checks the conditions against DataManager state. InitRuntimeOrderIndex
 * computes the sort key that RuntimeOrderIndex exposes. GetToolModel returns the ToolModel on the
 * child for the current level.
 */
using UnityEngine;

namespace Calletix
{
    public class ToolOrderModel : MonoBehaviour
    {
        [Header("数据顺序")]
        [SerializeField]
        private int toolIndex;

        [Header("默认显示顺序")]
        [SerializeField]
        private int toolOrderIndex;

        [Header("运行时显示顺序")]
        [SerializeField]
        private int runtimeOrderIndex;

        [SerializeField] private bool noGuide;

        [Header("解锁条件")]
        [SerializeField]
        private int tutorialStepIndex = -1;

        [SerializeField] private int preToolIndex = -1;
        
        [SerializeField] private int qteClickedTime = -1;

        [SerializeField] private int minMoney = -1;

        [Header("必然解锁资金")]
        [SerializeField] private bool useMaxMoneyReachedUnlock;
        
        /// <summary>
        /// This unlock only applies when useMaxMoneyReachedUnlock is set and this value is above 0.
        /// </summary>
        [SerializeField] private long maxMoneyReachedUnlock = -1;

        public int RuntimeOrderIndex => runtimeOrderIndex;

        public bool IsToolUnlocked()
        {
            // This override is checked first and wins over every other condition. With a threshold
            // of 5000 and maxTotalMoney at 6000, the tool counts as unlocked even if the tutorial
            // is not done.
            if (useMaxMoneyReachedUnlock && maxMoneyReachedUnlock > 0 && DataManager.instance.maxTotalMoney >= maxMoneyReachedUnlock)
            {
                return true;
            }
            
            // From here on every enabled condition must hold, and the first one that fails returns
            // false.
            if (tutorialStepIndex != -1 &&
                DataManager.instance.completedTutorialStepIndex <
                tutorialStepIndex)
            {
                return false;
            }

            // The prerequisite tool fails the check while its level is 0.
            if (preToolIndex != -1 &&
                DataManager.instance.toolLevels[preToolIndex] == 0)
            {
                return false;
            }

            if (qteClickedTime != -1 && DataManager.instance.qteSolvedCount < qteClickedTime)
            {
                return false;
            }

            if (minMoney != -1 && DataManager.instance.totalMoney < minMoney)
            {
                return false;
            }
            
            // A noGuide tool stays locked while GetGuideIdleObject returns an object.
            if (noGuide && DataManager.instance.GetGuideIdleObject() != null)
            {
                return false;
            }

            return true;
        }

        public void InitRuntimeOrderIndex()
        {
            var toolLevelIndex = DataManager.instance.toolLevels[toolIndex];
            // Valid levels run from 0 to childCount - 1. With 4 children and toolOrderIndex 3,
            // level 3 gives a key of 103 and level 4 gives 10003 plus an error log. Lower levels
            // keep 3.
            if (toolLevelIndex > transform.childCount - 1)
            {
                runtimeOrderIndex = toolOrderIndex + 10000;
                Debug.LogError($"Tool level index {toolLevelIndex} is out of range for tool at index {toolIndex}.");
                return;
            }

            if (toolLevelIndex == transform.childCount - 1)
            {
                runtimeOrderIndex = toolOrderIndex + 100;
                return;
            }

            runtimeOrderIndex = toolOrderIndex;
        }

        public ToolModel GetToolModel()
        {
            var toolLevelIndex = DataManager.instance.toolLevels[toolIndex];
            // The current level is used directly as a child index. Only InitRuntimeOrderIndex
            // reports a level that is out of range.
            var toolModel = transform.GetChild(toolLevelIndex).GetComponent<ToolModel>();
            if (toolModel == null)
            {
                Debug.LogError($"Tool model component not found for tool at index {toolIndex} and level {toolLevelIndex}.");
                return null;
            }

            return toolModel;
        }
    }
}
